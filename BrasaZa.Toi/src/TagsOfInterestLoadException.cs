/*
 * Raised by file import when the file can't be read or parsed, lacks a version, matches no known
 * schema, fails validation or repeats an existing list name.
 */
using System;
using System.Runtime.Serialization;

namespace BrasaZa.Toi
{
    [Serializable]
    public class TagsOfInterestLoadException : Exception
    {
        public TagsOfInterestLoadException()
        {
        }

        public TagsOfInterestLoadException(string message) : base(message)
        {
        }

        public TagsOfInterestLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected TagsOfInterestLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

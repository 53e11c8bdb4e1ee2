/*
 * Exception raised when enabling a list would put an EPC into the lookup that another enabled list
 * already holds; it can carry the clashing tags and list them in Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BrasaZa.Toi
{
    public class DuplicateEnabledTagOfInterestException : Exception
    {
        private readonly IEnumerable<TagOfInterest> _tagOfInterest;

        public DuplicateEnabledTagOfInterestException(string message)
            : base(message)
        {
        }

        public DuplicateEnabledTagOfInterestException(string message, IEnumerable<TagOfInterest> tagOfInterest)
            : base(message)
        {
            _tagOfInterest = tagOfInterest;
        }

        public DuplicateEnabledTagOfInterestException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected DuplicateEnabledTagOfInterestException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #region Overrides of Exception

        public override string Message
        {
            get
            {
                string m = base.Message;
                // The constructors that take no tags leave this field null, so Message is just the
                // base text.
                if (_tagOfInterest == null)
                {
                    return m;
                }
                var toiList = _tagOfInterest.ToList();
                // Appends up to the first ten tags, one per line, using each tag's ToString. With
                // 12 tags the text is the base message, ten tag lines and a final "..."; with
                // exactly 10 there is no ellipsis.
                m = m + Environment.NewLine + string.Join(Environment.NewLine, _tagOfInterest.Take(10));

                if (toiList.Count > 10)
                {
                    m = m + Environment.NewLine + "...";
                }
                return m;
            }
        }

        #endregion
    }
}

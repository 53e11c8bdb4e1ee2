// Stand-in for the reader REST client library: the exception AtlasClient throws when the reader
// answers with an error status. AtlasException<TResult> carries the error body the reader sent.
using System;
using System.Collections.Generic;

namespace Impinj.Atlas
{
    public class AtlasException : Exception
    {
        public AtlasException(string message, int statusCode, string response,
                              IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
        }

        public int StatusCode { get; }

        public string Response { get; }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; }
    }

    public class AtlasException<TResult> : AtlasException
    {
        public AtlasException(string message, int statusCode, string response,
                              IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result,
                              Exception innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }

        public TResult Result { get; }
    }
}

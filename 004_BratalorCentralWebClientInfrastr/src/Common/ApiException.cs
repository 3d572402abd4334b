using System;
using System.Collections.Generic;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
    /// <summary>
    /// A non-success answer of the service: its status code and body, which DomainExceptionMapper reads.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception innerException)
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
}

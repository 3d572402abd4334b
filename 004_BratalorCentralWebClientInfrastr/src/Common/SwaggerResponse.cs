using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
    /// <summary>
    /// An answer of the service: status, headers (the paged lists' continuation-token) and the read result.
    /// </summary>
    public class SwaggerResponse<TResult>
    {
        public SwaggerResponse(int statusCode, IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result)
        {
            StatusCode = statusCode;
            Headers = headers;
            Result = result;
        }

        public int StatusCode { get; }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; }

        public TResult Result { get; }
    }

    /// <summary>
    /// A file answer: the open body stream; disposing it ends the response.
    /// </summary>
    public class FileResponse : IDisposable
    {
        private readonly IDisposable response;

        public FileResponse(int statusCode, IReadOnlyDictionary<string, IEnumerable<string>> headers, Stream stream, IDisposable response)
        {
            StatusCode = statusCode;
            Headers = headers;
            Stream = stream;
            this.response = response;
        }

        public int StatusCode { get; }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; }

        public Stream Stream { get; }

        public void Dispose()
        {
            Stream.Dispose();
            response?.Dispose();
        }
    }
}

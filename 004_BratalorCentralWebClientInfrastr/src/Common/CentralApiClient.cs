/*
 * Provides the shared transport for the area clients. Each call serializes its body with
 * JsonSerializerSettings, posts it through the one HttpClient, and either returns the response or
 * throws ApiException with the status, body and merged headers. PostAsync<T> reads the whole body
 * as text and deserializes it; PostFileAsync instead leaves the response open and passes ownership
 * to the FileResponse. Command, Split and File shape the bodies that the derived clients send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
    /// <summary>
    /// Base of the HTTP clients: every call posts JSON to the host's route `{service}/{Area}/{Name}`
    /// (relative to the HttpClient's BaseAddress); a query goes as the query's JSON, a command as
    /// {identifier, request}. A non-success answer throws ApiException with the status and the body.
    /// </summary>
    public abstract class CentralApiClient
    {
        /// <summary>
        /// This is the only channel to the host and is shared by all calls on the instance; the
        /// class never disposes it.
        /// </summary>
        private readonly HttpClient httpClient;

        protected CentralApiClient(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// The settings are public and mutable, and they are read on every serialize and
        /// deserialize, so a change affects both requests and answers from then on.
        /// </summary>
        public JsonSerializerSettings JsonSerializerSettings { get; } = new JsonSerializerSettings();

        protected async Task<SwaggerResponse<T>> PostAsync<T>(string route, object body, CancellationToken cancellationToken)
        {
            // The using disposes the response once the body has been read as text.
            using (var response = await SendAsync(route, body, cancellationToken).ConfigureAwait(false))
            {
                var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                // An empty body yields default(T), so Result is null for reference types and 0 or
                // false for value types, rather than a parse error.
                var result = string.IsNullOrEmpty(text) ? default : JsonConvert.DeserializeObject<T>(text, JsonSerializerSettings);
                // SendAsync has already thrown on failure, so the status stored here is always a
                // success code.
                return new SwaggerResponse<T>((int)response.StatusCode, HeadersOf(response), result);
            }
        }

        protected async Task PostAsync(string route, object body, CancellationToken cancellationToken)
        {
            // The response is disposed at once; its body is never read.
            using (await SendAsync(route, body, cancellationToken).ConfigureAwait(false))
            {
            }
        }

        protected async Task<FileResponse> PostFileAsync(string route, object body, CancellationToken cancellationToken)
        {
            // The response is not wrapped in using, because FileResponse takes it and disposes it
            // with the stream; the caller has to dispose the FileResponse.
            var response = await SendAsync(route, body, cancellationToken).ConfigureAwait(false);
            var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
            return new FileResponse((int)response.StatusCode, HeadersOf(response), stream, response);
        }

        /// <summary>
        /// The member names give the JSON keys identifier and request, and either part may be null.
        /// </summary>
        protected static object Command(object identifier, object request) => new { identifier, request };

        /// <summary>
        /// Turns the comma separated values the web clients send back into the list the query holds.
        /// </summary>
        protected static string[] Split(string values) => values?.Split(',');

        /// <summary>
        /// Returns null when there is no file or no data. Otherwise it reads the stream from its
        /// current position into memory and base64-encodes it; three bytes, for example, become
        /// four characters. The source stream is left open.
        /// </summary>
        protected static object File(FileParameter file)
        {
            if (file?.Data is null)
                return null;

            using (var copy = new MemoryStream())
            {
                file.Data.CopyTo(copy);
                return new { Stream = Convert.ToBase64String(copy.ToArray()), file.FileName, file.ContentType };
            }
        }

        /// <summary>
        /// The request content is disposed right after sending. On success, the caller owns the
        /// response.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsync(string route, object body, CancellationToken cancellationToken)
        {
            var json = JsonConvert.SerializeObject(body, JsonSerializerSettings);
            HttpResponseMessage response;
            using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
                response = await httpClient.PostAsync(route, content, cancellationToken).ConfigureAwait(false);

            // Codes from 200 to 299 count as success.
            if (response.IsSuccessStatusCode)
                return response;

            using (response)
            {
                var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                var status = (int)response.StatusCode;
                // The body is read before disposal so that ApiException can carry it; the
                // exception has no inner exception.
                throw new ApiException($"The HTTP status code of the response was not expected ({status}).", status, text, HeadersOf(response), null);
            }
        }

        /// <summary>
        /// Response and content headers are merged, and keys are grouped case-insensitively. For
        /// example, two Set-Cookie entries become one key holding both values, and Content-Type
        /// comes from the content headers.
        /// </summary>
        private static IReadOnlyDictionary<string, IEnumerable<string>> HeadersOf(HttpResponseMessage response) =>
            response.Headers.Concat(response.Content.Headers)
                .GroupBy(h => h.Key, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.SelectMany(h => h.Value), StringComparer.OrdinalIgnoreCase);
    }
}

/*
 * Wraps the host's library request handlers under central/LibraryRequest. Two paged queries return
 * plain string lists. Two create calls post with the non-generic PostAsync, so the caller gets a
 * bare Task with no response model. An upload call sends a file. Every write passes a null key to
 * Command and puts its payload in a named field of the request part. Only the HttpClient passed to
 * the base is held.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Commands;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Queries;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.Linq;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using System.IO;
using Newtonsoft.Json;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.LibraryRequest
{
    /// <summary>
    /// The HTTP calls of LibraryRequestWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class LibraryRequestsClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; this class keeps no fields.
        /// </summary>
        public LibraryRequestsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body holds only PageParameters; the result is a list of strings, not models.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<string>>> GetAllDosesAsync(int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<string>>("central/LibraryRequest/LibraryRequestDoseGetAllQuery", new { PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Same shape as GetAllDosesAsync, posted to the gender query route.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<string>>> GetAllGendersAsync(int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<string>>("central/LibraryRequest/LibraryRequestGenderGetAllQuery", new { PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Uses the PostAsync overload without a type argument, so no response body is surfaced to
        /// the caller. The item travels as Item under a null key.
        /// </summary>
        public Task CreateItemAsync(LibraryRequestItemModel item, CancellationToken cancellationToken = default) =>
            PostAsync("central/LibraryRequest/LibraryRequestItemCreateRequest", Command(null, new { Item = item }), cancellationToken);

        /// <summary>
        /// The parameter is named item but holds a service model, and it is posted as the Item
        /// field to the service create route.
        /// </summary>
        public Task CreateServiceAsync(LibraryRequestServiceModel item, CancellationToken cancellationToken = default) =>
            PostAsync("central/LibraryRequest/LibraryRequestServiceCreateRequest", Command(null, new { Item = item }), cancellationToken);

        /// <summary>
        /// The FileParameter goes through File before it is placed in the File field of the request
        /// part; the key part is null.
        /// </summary>
        public Task<SwaggerResponse<LibraryRequestItemUploadImageResponseModel>> UploadItemImageAsync(FileParameter file, CancellationToken cancellationToken = default) =>
            PostAsync<LibraryRequestItemUploadImageResponseModel>("central/LibraryRequest/LibraryRequestItemUploadImageRequest", Command(null, new { File = File(file) }), cancellationToken);
    }
}

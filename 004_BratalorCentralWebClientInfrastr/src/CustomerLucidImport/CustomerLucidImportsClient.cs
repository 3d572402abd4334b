/*
 * Wraps the host's CustomerLucidImport handlers as typed HTTP calls, each one post through the
 * CentralApiClient base to a route named after its handler. The two queries send plain anonymous
 * objects whose property names give the body its shape. Add and rerun build their body with the
 * base's Command from an identity part and a request part. Results come back as SwaggerResponse of
 * a single model or a collection, and the class keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerLucidImport
{
    /// <summary>
    /// The HTTP calls of CustomerLucidImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CustomerLucidImportsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient passes straight to the base, and the relative routes below depend on how
        /// that client and the base are set up.
        /// </summary>
        public CustomerLucidImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body holds only the id.
        /// </summary>
        public Task<SwaggerResponse<CustomerLucidImportModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerLucidImportModel>("central/CustomerLucidImport/CustomerLucidImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The account id and search text are sent at the top level beside the date and status
        /// filters, while MaxItemCount and ContinuationToken are nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerLucidImportModel>>> GetAllAsync(string argument1, DateTimeOffset? createdOnOrAfter, DateTimeOffset? createdBefore, DateTimeOffset? modifiedOnOrAfter, DateTimeOffset? modifiedBefore, string status, string lucidAccountId, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerLucidImportModel>>("central/CustomerLucidImport/CustomerLucidImportGetAllQuery", new { CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, LucidAccountId = lucidAccountId, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Adding carries only the id, so the request part given to Command is null.
        /// </summary>
        public Task<SwaggerResponse<CustomerLucidImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerLucidImportModel>("central/CustomerLucidImport/CustomerLucidImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// ETag goes with Id in the identity part, and the rerun request is sent separately as the
        /// second part of Command.
        /// </summary>
        public Task<SwaggerResponse<CustomerLucidImportModel>> RerunAsync(string id, string eTag, CustomerLucidImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerLucidImportModel>("central/CustomerLucidImport/CustomerLucidImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}

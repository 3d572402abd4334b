/*
 * Wraps the host's CustomerProImport handlers as typed HTTP calls, each a single post through
 * CentralApiClient to a route named after its handler. The two queries send plain anonymous
 * objects. Add and rerun build their body with the base's Command from an identity part and a
 * request part. Answers come back as SwaggerResponse of a single model or a collection, and the
 * class keeps no state beyond the base.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerProImport
{
    /// <summary>
    /// The HTTP calls of CustomerProImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CustomerProImportsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is handed to the base as is, and the relative routes resolve through that
        /// client and the base.
        /// </summary>
        public CustomerProImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body holds only the id.
        /// </summary>
        public Task<SwaggerResponse<CustomerProImportModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerProImportModel>("central/CustomerProImport/CustomerProImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The clinic id and search text go at the top level with the date and status filters,
        /// while MaxItemCount and ContinuationToken are nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerProImportModel>>> GetAllAsync(string argument1, DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string status, string proClinicId, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerProImportModel>>("central/CustomerProImport/CustomerProImportGetAllQuery", new { CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, ProClinicId = proClinicId, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Adding carries only the id, so Command gets null for the request part.
        /// </summary>
        public Task<SwaggerResponse<CustomerProImportModel>> AddAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerProImportModel>("central/CustomerProImport/CustomerProImportAddRequest", Command(new { Id = id }, null), cancellationToken);

        /// <summary>
        /// ETag goes with Id in the identity part, separate from the rerun request sent as the
        /// second part.
        /// </summary>
        public Task<SwaggerResponse<CustomerProImportModel>> RerunAsync(string id, string eTag, CustomerProImportRerunRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerProImportModel>("central/CustomerProImport/CustomerProImportRerunRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}

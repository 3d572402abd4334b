/*
 * Reads customer NetSuite import records from the host and reruns them, each call a single post
 * through CentralApiClient to a route named after its handler. This client offers no add call,
 * unlike the other import clients, and its rerun goes to the RerunForUser handler with that
 * request type. Queries are plain anonymous objects. The rerun body is built by the base's Command
 * from the id with its ETag and the request.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerNetSuiteImport
{
    /// <summary>
    /// The HTTP calls of CustomerNetSuiteImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CustomerNetSuiteImportsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient goes to the base unchanged, and the relative routes depend on how that
        /// client and the base are set up.
        /// </summary>
        public CustomerNetSuiteImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body holds only the id.
        /// </summary>
        public Task<SwaggerResponse<CustomerNetSuiteImportModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerNetSuiteImportModel>("central/CustomerNetSuiteImport/CustomerNetSuiteImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The NetSuite customer id leads the top-level filters beside the dates, status and search
        /// text. The paging values are nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerNetSuiteImportModel>>> GetAllAsync(string netSuiteCustomerId, DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string status, string searchText, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerNetSuiteImportModel>>("central/CustomerNetSuiteImport/CustomerNetSuiteImportGetAllQuery", new { NetSuiteCustomerId = netSuiteCustomerId, CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, SearchText = searchText, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// ETag travels with Id in the identity part, and the rerun-for-user request is the second
        /// part of Command.
        /// </summary>
        public Task<SwaggerResponse<CustomerNetSuiteImportModel>> RerunAsync(string id, string eTag, CustomerNetSuiteImportRerunForUserRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerNetSuiteImportModel>("central/CustomerNetSuiteImport/CustomerNetSuiteImportRerunForUserRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}

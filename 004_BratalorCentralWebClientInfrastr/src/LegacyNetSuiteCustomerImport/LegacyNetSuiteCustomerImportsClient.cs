/*
 * Reads legacy NetSuite customer import records by posting anonymous query objects to routes under
 * central/LegacyNetSuiteCustomerImport and returning typed SwaggerResponse results. There are only
 * queries here, so Command is not used. The get-all query is the widest in this set, and it splits
 * only the ids string. The class keeps nothing but the HttpClient given to the base.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Newtonsoft.Json;

namespace Bratalor.Central.WebClient.Infrastructure.LegacyNetSuiteCustomerImport
{
    /// <summary>
    /// The HTTP calls of LegacyNetSuiteCustomerImportWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class LegacyNetSuiteCustomerImportsClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; no other state.
        /// </summary>
        public LegacyNetSuiteCustomerImportsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Posts only Id to the get-by-id query route.
        /// </summary>
        public Task<SwaggerResponse<LegacyNetSuiteCustomerImportModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<LegacyNetSuiteCustomerImportModel>("central/LegacyNetSuiteCustomerImport/LegacyNetSuiteCustomerImportGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Ids comes in as one string and is posted through Split, while Status stays a single
        /// string. HasActiveLicenses is nullable, so that filter can be left out. The customer
        /// filter is named ChargifyCustomerId, and paging sits under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<LegacyNetSuiteCustomerImportModel>>> GetAllAsync(string chargifyCustomerId, DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string status, string searchText, bool? hasActiveLicenses, string ids, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<LegacyNetSuiteCustomerImportModel>>("central/LegacyNetSuiteCustomerImport/LegacyNetSuiteCustomerImportGetAllQuery", new { ChargifyCustomerId = chargifyCustomerId, CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Status = status, SearchText = searchText, HasActiveLicenses = hasActiveLicenses, Ids = Split(ids), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);
    }
}

/*
 * Reads, starts and stops customer import orchestrations on the host, each as one post through
 * CentralApiClient to a route under central/CustomerImportOrchestration. The handler names in the
 * routes are the generic orchestration ones, such as OrchestrationSequentialGetByIdQuery, and the
 * area segment of the route ties them to this orchestration type. Reads go out as plain anonymous
 * objects. Create and terminate go through the base's Command, with one of its two parts left
 * null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerImportOrchestration
{
    /// <summary>
    /// The HTTP calls of CustomerImportOrchestrationWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CustomerImportOrchestrationsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is handed to the base unchanged, and the relative routes below resolve
        /// against however that client and the base are set up.
        /// </summary>
        public CustomerImportOrchestrationsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// IncludeHistory is a plain bool with no default, so every read states whether history is
        /// wanted.
        /// </summary>
        public Task<SwaggerResponse<CustomerImportOrchestrationModel>> GetByIdAsync(string id, bool includeHistory, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerImportOrchestrationModel>("central/CustomerImportOrchestration/OrchestrationSequentialGetByIdQuery", new { Id = id, IncludeHistory = includeHistory }, cancellationToken);

        /// <summary>
        /// The statuses string goes through the base class's Split before it is sent, instead of
        /// going out as is. Paging sits nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerImportOrchestrationModel>>> GetAllAsync(DateTimeOffset? createdAfter, DateTimeOffset? createdBefore, string statuses, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerImportOrchestrationModel>>("central/CustomerImportOrchestration/OrchestrationSequentialGetAllQuery", new { CreatedAfter = createdAfter, CreatedBefore = createdBefore, Statuses = Split(statuses), PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// A new orchestration has no id yet, so the identity part is null and the input is wrapped
        /// under an Input member of the request part.
        /// </summary>
        public Task<SwaggerResponse<CustomerImportOrchestrationModel>> CreateAsync(CustomerImportOrchestrationCreateInputModel input, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerImportOrchestrationModel>("central/CustomerImportOrchestration/OrchestrationCreateRequest", Command(null, new { Input = input }), cancellationToken);

        /// <summary>
        /// Terminating needs only the id, so the request part is null.
        /// </summary>
        public Task<SwaggerResponse<CustomerImportOrchestrationModel>> TerminateAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerImportOrchestrationModel>("central/CustomerImportOrchestration/OrchestrationTerminateRequest", Command(new { Id = id }, null), cancellationToken);
    }
}

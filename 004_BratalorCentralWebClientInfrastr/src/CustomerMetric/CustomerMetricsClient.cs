/*
 * Reads customer metric records from the host and writes them through one add and three change
 * calls. Each call is a single post through CentralApiClient to a route named after its handler.
 * Queries are plain anonymous objects. Every write sends Command built from the id and that call's
 * own request type, and the change calls differ only in route and request type. Results come back
 * as SwaggerResponse of one model or a collection.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerMetric
{
    /// <summary>
    /// The HTTP calls of CustomerMetricWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CustomerMetricsClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient is handed to the base as is, and the relative routes below resolve
        /// through that client and the base.
        /// </summary>
        public CustomerMetricsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body holds only the id.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricModel>("central/CustomerMetric/CustomerMetricGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Ids goes through the base class's Split before it is sent, rather than as the raw
        /// string. Paged is a nullable flag sent beside PageParameters. The dates here are
        /// DateTime, where the Compass and Lucid import clients take DateTimeOffset.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CustomerMetricModel>>> GetAllAsync(DateTime? createdOnOrAfter, DateTime? createdBefore, DateTime? modifiedOnOrAfter, DateTime? modifiedBefore, string ids, bool? paged, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CustomerMetricModel>>("central/CustomerMetric/CustomerMetricGetAllQuery", new { CreatedOnOrAfter = createdOnOrAfter, CreatedBefore = createdBefore, ModifiedOnOrAfter = modifiedOnOrAfter, ModifiedBefore = modifiedBefore, Ids = Split(ids), Paged = paged, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Unlike the import clients' add calls, this one sends a full request along with the id.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricModel>> AddAsync(string id, CustomerMetricAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricModel>("central/CustomerMetric/CustomerMetricAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Sends the Pro metrics request to its own handler route. The Compass2 and Lucid calls
        /// below follow the same pattern with their own types.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricModel>> ChangeProMetricsAsync(string id, CustomerMetricChangeProMetricsRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricModel>("central/CustomerMetric/CustomerMetricChangeProMetricsRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Same body shape as the Pro change, with the Compass2 request type and route.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricModel>> ChangeCompass2MetricsAsync(string id, CustomerMetricChangeCompass2MetricsRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricModel>("central/CustomerMetric/CustomerMetricChangeCompass2MetricsRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Same body shape again, with the Lucid request type and route.
        /// </summary>
        public Task<SwaggerResponse<CustomerMetricModel>> ChangeLucidMetricsAsync(string id, CustomerMetricChangeLucidMetricsRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<CustomerMetricModel>("central/CustomerMetric/CustomerMetricChangeLucidMetricsRequest", Command(new { Id = id }, request), cancellationToken);
    }
}

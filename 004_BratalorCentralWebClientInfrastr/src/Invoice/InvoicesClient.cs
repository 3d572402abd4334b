/*
 * Wraps the host's invoice read handlers, posting anonymous query objects to routes under
 * central/Invoice and returning typed SwaggerResponse results. Every method here is a query, so
 * Command is never used. The legacy methods look records up by legacy ids and subscription, not by
 * the current Id. The only state is the HttpClient given to the base class.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Invoice.Commands;
using Bratalor.Central.Cloud.Domain.Invoice.Models;
using Bratalor.Central.Cloud.Domain.Invoice.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.Invoice
{
    /// <summary>
    /// The HTTP calls of InvoiceWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class InvoicesClient : CentralApiClient
    {
        /// <summary>
        /// Passes the HttpClient to CentralApiClient; no other state.
        /// </summary>
        public InvoicesClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Posts only Id to the invoice get-by-id query route.
        /// </summary>
        public Task<SwaggerResponse<InvoiceModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<InvoiceModel>("central/Invoice/InvoiceGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Paged, DateField and Sort are sent along with the date range, and paging is nested under
        /// PageParameters. All filters are optional.
        /// </summary>
        public Task<SwaggerResponse<ICollection<InvoiceSummaryModel>>> GetAllSummariesAsync(bool? paged, string customerId, string subscriptionId, DateTime? startDateTime, DateTime? endDateTime, string dateField, string sort, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<InvoiceSummaryModel>>("central/Invoice/InvoiceGetAllSummariesQuery", new { Paged = paged, CustomerId = customerId, SubscriptionId = subscriptionId, StartDateTime = startDateTime, EndDateTime = endDateTime, DateField = dateField, Sort = sort, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Gives back an IEnumerable, not an ICollection. Only SubscriptionId is sent, with no
        /// paging fields.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<InvoiceSummaryModel>>> GetAllLegacySummariesAsync(string subscriptionId, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<InvoiceSummaryModel>>("central/Invoice/InvoiceGetAllLegacySummariesQuery", new { SubscriptionId = subscriptionId }, cancellationToken);

        /// <summary>
        /// Both legacy keys are posted together, as LegacyId and LegacyCustomerId.
        /// </summary>
        public Task<SwaggerResponse<InvoiceModel>> GetLegacyByIdAsync(string legacyId, string legacyCustomerId, CancellationToken cancellationToken = default) =>
            PostAsync<InvoiceModel>("central/Invoice/InvoiceGetLegacyByIdQuery", new { LegacyId = legacyId, LegacyCustomerId = legacyCustomerId }, cancellationToken);
    }
}

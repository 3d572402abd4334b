/*
 * Declares invoice reads: by id, a paged set of summaries, and legacy forms of both. Each is a
 * HandleAsync overload chosen by the query type.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Invoice.Commands;
using Bratalor.Central.Cloud.Domain.Invoice.Models;
using Bratalor.Central.Cloud.Domain.Invoice.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.Invoice
{
    /// <summary>
    /// What InvoiceWebClient answers over HTTP.
    /// </summary>
    public interface IInvoiceWebClient
    {
        Task<InvoiceModel> HandleAsync(InvoiceGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<InvoiceSummaryModel>> HandleAsync(InvoiceGetAllSummariesQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Unlike the paged summary query, the legacy summary query yields a plain sequence with no
        /// PagedResult wrapper, so no page data comes back with it.
        /// </summary>
        Task<IEnumerable<InvoiceSummaryModel>> HandleAsync(InvoiceGetAllLegacySummariesQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<InvoiceModel> HandleAsync(InvoiceGetLegacyByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));
    }
}

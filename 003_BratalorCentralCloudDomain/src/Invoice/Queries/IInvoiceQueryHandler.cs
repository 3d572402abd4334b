/*
 * Invoice reads: by id, by id combined into an InvoiceWithChargifyInvoiceModel, as paged
 * summaries, and through separate legacy queries. The legacy summaries come back as a plain
 * IEnumerable rather than a PagedResult, so no paging metadata accompanies them.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Invoice.Models;

namespace Bratalor.Central.Cloud.Domain.Invoice.Queries;

public interface IInvoiceQueryHandler
{
	Task<InvoiceModel?> HandleAsync(InvoiceGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<InvoiceWithChargifyInvoiceModel?> HandleAsync(InvoiceGetByIdWithChargifyInvoiceQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<InvoiceSummaryModel>> HandleAsync(InvoiceGetAllSummariesQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceSummaryModel>> HandleAsync(InvoiceGetAllLegacySummariesQuery query, CancellationToken cancellationToken = default);
	Task<InvoiceModel?> HandleAsync(InvoiceGetLegacyByIdQuery query, CancellationToken cancellationToken = default);
}

/*
 * Read side for cached invoices, returning one entry for a by-id query or a page of entries for a
 * get-all query.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Infrastructure;

public interface ICachedInvoiceReader
{
    Task<CachedInvoiceModel> HandleAsync(CachedInvoiceGetByIdQuery query);

    Task<PagedResult<CachedInvoiceModel>> HandleAsync(CachedInvoiceGetAllQuery query);
}

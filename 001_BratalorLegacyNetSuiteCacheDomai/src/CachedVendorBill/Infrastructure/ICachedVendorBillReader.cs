/*
 * Read side for cached vendor bills, returning one entry for a by-id query or a page for a get-all
 * query.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Infrastructure;

public interface ICachedVendorBillReader
{
    Task<CachedVendorBillModel> HandleAsync(CachedVendorBillGetByIdQuery query);

    Task<PagedResult<CachedVendorBillModel>> HandleAsync(CachedVendorBillGetAllQuery query);
}

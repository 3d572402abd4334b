/*
 * Read side for cached vendor payments: a by-id query yields one payment entry, and a get-all
 * query yields a page of entries.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Infrastructure;

public interface ICachedVendorPaymentReader
{
    Task<CachedVendorPaymentModel> HandleAsync(CachedVendorPaymentGetByIdQuery query);

    Task<PagedResult<CachedVendorPaymentModel>> HandleAsync(CachedVendorPaymentGetAllQuery query);
}

/*
 * Carries the single Id used to look up one cached vendor payment.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Queries;

public class CachedVendorPaymentGetByIdQuery
{
    [Identifier("CachedVendorPayments")]
    public string Id { get; set; }
}

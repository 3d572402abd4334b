/*
 * Carries the single Id used to look up one cached vendor bill.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Queries;

public class CachedVendorBillGetByIdQuery
{
    [Identifier("CachedVendorBills")]
    public string Id { get; set; }
}

/*
 * Specializes the cached-aggregate base for VendorBillModel and adds no members of its own.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorBill.Models;

public class CachedVendorBillModel : CachedAggregateModel<VendorBillModel>, IAggregateModel
{
}

/*
 * Specializes the cached-aggregate base for VendorModel and adds no members of its own.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendor.Models;

public class CachedVendorModel : CachedAggregateModel<VendorModel>, IAggregateModel
{
}

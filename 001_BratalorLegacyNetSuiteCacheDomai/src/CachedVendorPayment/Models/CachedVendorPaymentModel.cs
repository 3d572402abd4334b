/*
 * Specializes the cached-aggregate base for VendorPaymentModel and adds no members of its own.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedVendorPayment.Models;

public class CachedVendorPaymentModel : CachedAggregateModel<VendorPaymentModel>, IAggregateModel
{
}

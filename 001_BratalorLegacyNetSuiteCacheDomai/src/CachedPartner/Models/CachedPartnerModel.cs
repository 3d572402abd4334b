/*
 * Specializes the cached-aggregate base for PartnerModel and adds no members of its own.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedAggregate.Model;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Models;

public class CachedPartnerModel : CachedAggregateModel<PartnerModel>, IAggregateModel
{
}

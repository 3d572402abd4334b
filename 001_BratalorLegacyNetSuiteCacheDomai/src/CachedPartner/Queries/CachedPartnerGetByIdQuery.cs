/*
 * Carries the single Id used to look up one cached partner.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Queries;

public class CachedPartnerGetByIdQuery
{
    [Identifier("CachedPartners")]
    public string Id { get; set; }
}

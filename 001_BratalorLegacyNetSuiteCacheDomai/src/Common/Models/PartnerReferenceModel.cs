/*
 * An Id and name pair that refers to a partner.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class PartnerReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

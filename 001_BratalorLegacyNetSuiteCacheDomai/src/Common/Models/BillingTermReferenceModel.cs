/*
 * An Id and name pair that refers to a billing term.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class BillingTermReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

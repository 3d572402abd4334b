/*
 * An Id and name pair that refers to a shipping method.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class ShippingMethodReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

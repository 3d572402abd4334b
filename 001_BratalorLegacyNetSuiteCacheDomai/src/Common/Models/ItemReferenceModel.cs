/*
 * An Id and name pair that refers to an item.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class ItemReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

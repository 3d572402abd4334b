/*
 * An Id and name pair that refers to an item price level.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class ItemPriceLevelReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

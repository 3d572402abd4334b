/*
 * An Id and name pair that refers to a tax item.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class TaxItemReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

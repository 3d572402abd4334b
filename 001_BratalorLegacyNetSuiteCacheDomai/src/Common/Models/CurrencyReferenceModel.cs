/*
 * An Id and name pair that refers to a currency.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class CurrencyReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

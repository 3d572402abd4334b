/*
 * An Id and name pair that refers to an income account.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class IncomeAccountReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

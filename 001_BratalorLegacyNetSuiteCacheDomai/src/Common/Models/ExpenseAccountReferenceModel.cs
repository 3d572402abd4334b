/*
 * An Id and name pair that refers to an expense account.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class ExpenseAccountReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

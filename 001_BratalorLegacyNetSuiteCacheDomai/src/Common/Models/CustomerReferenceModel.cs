/*
 * An Id and name pair that refers to a customer.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class CustomerReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

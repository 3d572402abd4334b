/*
 * An Id and name pair that refers to a credit card processor.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class CreditCardProcessorReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

/*
 * An Id and name pair that refers to a tax schedule.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class TaxScheduleReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

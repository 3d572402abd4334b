/*
 * An Id and name pair that refers to a class.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class ClassReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

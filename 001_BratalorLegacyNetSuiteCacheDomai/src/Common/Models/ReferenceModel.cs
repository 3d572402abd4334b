/*
 * A generic Id and name pair; the typed reference models have the same shape but are distinct
 * types.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class ReferenceModel
{
    public string Id { get; set; }

    public string Name { get; set; }
}

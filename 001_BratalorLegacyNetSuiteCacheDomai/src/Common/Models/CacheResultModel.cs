/*
 * Holds the insert and update counts, both of which start at 0.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

public class CacheResultModel
{
    public int InsertCount { get; set; }

    public int UpdateCount { get; set; }
}

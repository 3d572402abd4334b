/*
 * Holds only the id of a cached aggregate to fetch.
 */
namespace Bratalor.Central.Cloud.Domain.CachedAggregate.Queries;

public class CachedAggregateGetByIdQuery
{
    public string? Id { get; set; }
}

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.AggreateEvent.Queries;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Host;

/// <summary>
/// The events of one aggregate, from the store of the service whose handler is being served (the dispatcher notes it):
/// the same path (Accounts/1) names different aggregates in different services.
/// </summary>
public class AggregateEventReader : IAggregateEventReader
{
    public static readonly AsyncLocal<string> Service = new();
    private readonly Dictionary<string, DocumentStore> stores;

    public AggregateEventReader(CentralStore central, InsightsStore insights, LucidStore lucid, SessionCounterStore sessionCounter)
    {
        stores = new(StringComparer.OrdinalIgnoreCase) { ["central"] = central, ["insights"] = insights, ["lucid"] = lucid, ["sessioncounter"] = sessionCounter };
    }

    public Task<PagedResult<AggregateEventModel>> HandleAsync(AggregateEventGetAllQuery query, CancellationToken cancellationToken = default)
    {
        if (Service.Value == null || !stores.TryGetValue(Service.Value, out var store))
            throw new InvalidOperationException("Aggregate events are read only while a service's handler is served.");
        IEnumerable<AggregateEventModel> events = store.Events(query.Identifier);
        if (long.TryParse(query.IdLessThanOrEqual, out var version))
            events = events.Where(e => e.AggregateInfo.Version <= version);
        if (query.OrderReversed)
            events = events.Reverse();
        var all = events.ToList();
        var offset = int.TryParse(query.PageParameters?.ContinuationToken, out var start) ? start : 0;
        var max = query.PageParameters?.MaxItemCount ?? 100;
        return Task.FromResult(new PagedResult<AggregateEventModel>
        {
            Items = all.Skip(offset).Take(max).ToList(),
            ContinuationToken = offset + max < all.Count ? (offset + max).ToString() : null,
            Count = all.Count,
        });
    }
}

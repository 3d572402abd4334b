// Stand-in for CloudCore's aggregate event store: answers from the events that the services' document stores
// keep for each change.
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.AggreateEvent.Queries;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Common;

/// <summary>
/// The events of the aggregate whose path the query's Identifier names ("Bratalor.Central.Cloud.Domain....:ShoppingCarts/5/Events"
/// names ShoppingCarts/5 in Central's store); oldest first unless OrderReversed; IdLessThanOrEqual
/// keeps the events up to that version.
/// </summary>
public class AggregateEventReader : IAggregateEventReader
{
    private readonly Dictionary<string, DocumentStore> stores;

    public AggregateEventReader(CentralStore central, InsightsStore insights, LucidStore lucid, SessionCounterStore sessionCounter)
    {
        stores = new() { ["central"] = central, ["insights"] = insights, ["lucid"] = lucid, ["sessioncounter"] = sessionCounter };
    }

    public Task<PagedResult<AggregateEventModel>> HandleAsync(AggregateEventGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var qualified = (query.Identifier ?? string.Empty).Split(':');
        var segments = qualified.Last().Split('/', StringSplitOptions.RemoveEmptyEntries);
        var path = string.Join("/", segments.Take(segments.Length - segments.Length % 2));
        var service = Dispatcher.ServiceRoots.FirstOrDefault(r => qualified[0].StartsWith(r.Value + ".")).Key;
        IEnumerable<AggregateEventModel> events = service == null ? new List<AggregateEventModel>() : stores[service].Events(path);
        if (int.TryParse(query.IdLessThanOrEqual, out var version))
            events = events.Where(e => e.AggregateInfo.Version <= version);
        if (query.OrderReversed)
            events = events.Reverse();

        var list = events.ToList();
        var offset = int.TryParse(query.PageParameters?.ContinuationToken, out var start) ? start : 0;
        var max = query.PageParameters?.MaxItemCount ?? 100;
        return Task.FromResult(new PagedResult<AggregateEventModel>
        {
            Items = list.Skip(offset).Take(max).ToList(),
            ContinuationToken = offset + max < list.Count ? (offset + max).ToString() : null,
            Count = list.Count,
        });
    }
}

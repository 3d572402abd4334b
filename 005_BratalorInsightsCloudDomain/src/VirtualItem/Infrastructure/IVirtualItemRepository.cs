using Bratalor.Insights.Cloud.Domain.VirtualItem.Aggregate;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure
{
    /// <summary>
    /// Loads and saves VirtualItem aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IVirtualItemRepository : IAggregateRepository<VirtualItemIdentifier, VirtualItemAggregate, VirtualItemModel, IVirtualItemRequest>
    {
    }
}

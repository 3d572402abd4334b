using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Aggregate;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.VirtualItem;

public class VirtualItemReader : IVirtualItemReader
{
    private readonly InsightsStore store;

    public VirtualItemReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<VirtualItemModel> HandleAsync(VirtualItemGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<VirtualItemModel>(store, query));

    public Task<PagedResult<VirtualItemModel>> HandleAsync(VirtualItemGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsRead.Find<VirtualItemModel>(store, query));
}

public class VirtualItemRepository : AggregateRepository<VirtualItemIdentifier, VirtualItemAggregate, VirtualItemModel, IVirtualItemRequest>, IVirtualItemRepository
{
    public VirtualItemRepository(InsightsStore store)
        : base(store)
    {
    }
}

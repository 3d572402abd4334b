/*
 * Reads and stores virtual item description section options in InsightsStore and hands out ids for
 * new ones. By-id and paged list queries go through QueryFilter.GetById and InsightsReading.Find
 * and are wrapped in completed tasks. The next-id query does not touch the store; it asks
 * IdSequence for its next value. The repository is a plain AggregateRepository over the same store
 * type.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Aggregate;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.VirtualItemDescriptionSectionOption;

public class VirtualItemDescriptionSectionOptionReader : IVirtualItemDescriptionSectionOptionReader
{
    private readonly InsightsStore store;
    /// <summary>
    /// This id source is used only to answer the next-id query.
    /// </summary>
    private readonly IdSequence ids;

    public VirtualItemDescriptionSectionOptionReader(InsightsStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    public Task<VirtualItemDescriptionSectionOptionModel> HandleAsync(VirtualItemDescriptionSectionOptionGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<VirtualItemDescriptionSectionOptionModel>(store, query));

    public Task<PagedResult<VirtualItemDescriptionSectionOptionModel>> HandleAsync(VirtualItemDescriptionSectionOptionGetAllForReaderQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<VirtualItemDescriptionSectionOptionModel>(store, query));

    /// <summary>
    /// Returns the task from IdSequence.NextAsync directly, keyed by the string
    /// "VirtualItemDescriptionSectionOptions". Unlike the other handlers, nothing here is computed
    /// from the store.
    /// </summary>
    public Task<string> HandleAsync(VirtualItemDescriptionSectionOptionGetNextIdQuery query, CancellationToken cancellationToken = default) =>
        ids.NextAsync("VirtualItemDescriptionSectionOptions");
}

public class VirtualItemDescriptionSectionOptionRepository : AggregateRepository<VirtualItemDescriptionSectionOptionIdentifier, VirtualItemDescriptionSectionOptionAggregate, VirtualItemDescriptionSectionOptionModel>, IVirtualItemDescriptionSectionOptionRepository
{
    public VirtualItemDescriptionSectionOptionRepository(InsightsStore store)
        : base(store)
    {
    }
}

/*
 * Storage access for distributor product description section options over the shared
 * InsightsStore. Unlike most readers here, the reader also answers a next-id query from the
 * "DistributorProductDescriptionSectionOptions" sequence, so id generation for this aggregate goes
 * through a query handler rather than a separate generator class. The repository only binds the
 * aggregate's types to AggregateRepository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Aggregate;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.DistributorProductDescriptionSectionOption;

public class DistributorProductDescriptionSectionOptionReader : IDistributorProductDescriptionSectionOptionReader
{
    private readonly InsightsStore store;
    /// <summary>
    /// Used only by the next-id handler.
    /// </summary>
    private readonly IdSequence ids;

    public DistributorProductDescriptionSectionOptionReader(InsightsStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    /// <summary>
    /// The query is passed as is; GetById takes the identifying values from it.
    /// </summary>
    public Task<DistributorProductDescriptionSectionOptionModel> HandleAsync(DistributorProductDescriptionSectionOptionGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<DistributorProductDescriptionSectionOptionModel>(store, query));

    /// <summary>
    /// Find runs with no extra predicate, so only the filters the query itself carries apply.
    /// </summary>
    public Task<PagedResult<DistributorProductDescriptionSectionOptionModel>> HandleAsync(DistributorProductDescriptionSectionOptionGetAllForReaderQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<DistributorProductDescriptionSectionOptionModel>(store, query));

    /// <summary>
    /// Returns the IdSequence task directly, so unlike the two handlers above this one may complete
    /// asynchronously; any other caller using the same key draws from the same sequence.
    /// </summary>
    public Task<string> HandleAsync(DistributorProductDescriptionSectionOptionGetNextIdQuery query, CancellationToken cancellationToken = default) =>
        ids.NextAsync("DistributorProductDescriptionSectionOptions");
}

/// <summary>
/// All persistence comes from the base; this class supplies only the generic types and the store.
/// </summary>
public class DistributorProductDescriptionSectionOptionRepository : AggregateRepository<DistributorProductDescriptionSectionOptionIdentifier, DistributorProductDescriptionSectionOptionAggregate, DistributorProductDescriptionSectionOptionModel>, IDistributorProductDescriptionSectionOptionRepository
{
    public DistributorProductDescriptionSectionOptionRepository(InsightsStore store)
        : base(store)
    {
    }
}

/*
 * Serves program queries and persistence over the shared InsightsStore. ProgramReader answers
 * by-id reads through QueryFilter.GetById and list reads through InsightsReading.Find with no
 * extra filter. ProgramCacheReader answers the cached variants from that same store, and
 * ProgramRepository takes all its behaviour from its base type. Every read runs synchronously and
 * comes back as an already completed task, so the cancellation token is never consulted.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Program.Aggregate;
using Bratalor.Insights.Cloud.Domain.Program.Commands;
using Bratalor.Insights.Cloud.Domain.Program.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Program.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Program;

public class ProgramReader : IProgramReader
{
    private readonly InsightsStore store;

    public ProgramReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The lookup runs before Task.FromResult, so any exception from QueryFilter.GetById is thrown
    /// from this call itself rather than stored in the returned task.
    /// </summary>
    public Task<ProgramModel> HandleAsync(ProgramGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ProgramModel>(store, query));

    public Task<PagedResult<ProgramModel>> HandleAsync(ProgramGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ProgramModel>(store, query));
}

public class ProgramRepository : AggregateRepository<ProgramIdentifier, ProgramAggregate, ProgramModel, IProgramRequest>, IProgramRepository
{
    public ProgramRepository(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>The store is in memory, so the cached reads read it directly.</summary>
public class ProgramCacheReader : IProgramCacheReader
{
    private readonly InsightsStore store;

    public ProgramCacheReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<ProgramModel> HandleAsync(ProgramGetByIdWithCacheQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ProgramModel>(store, query));

    /// <summary>
    /// A null Ids keeps every program in the Programs collection, while an empty list keeps none;
    /// ToList fixes the result at the time of the call.
    /// </summary>
    public Task<IEnumerable<ProgramModel>> HandleAsync(ProgramGetAllWithCacheQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<ProgramModel>>(QueryFilter.All<ProgramModel>(store, "Programs").Where(p => query.Ids == null || query.Ids.Contains(p.Id)).ToList());
}

/*
 * Gives the Compass program run domain its storage access over the shared InsightsStore: a reader
 * that answers three query types and a repository for the aggregate. Each reader method does its
 * store lookup synchronously and wraps the result with Task.FromResult, so the work happens on the
 * calling thread before the task is returned.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.CompassProgramRun;

/// <summary>
/// Read side only; writes go through CompassProgramRunRepository below.
/// </summary>
public class CompassProgramRunReader : ICompassProgramRunReader
{
    private readonly InsightsStore store;

    public CompassProgramRunReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The query itself is passed to GetById, which takes the identifying values from it.
    /// </summary>
    public Task<CompassProgramRunModel> HandleAsync(CompassProgramRunGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<CompassProgramRunModel>(store, query));

    public Task<PagedResult<CompassProgramRunModel>> HandleAsync(CompassProgramRunGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<CompassProgramRunModel>(store, query));

    /// <summary>
    /// Summaries are read by the store name "CompassProgramRuns", limited to the query's account id
    /// and paged by its page parameters, instead of going through the generic Find used for full
    /// models.
    /// </summary>
    public Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(CompassProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Summaries(store, "CompassProgramRuns", query.AccountId, query.PageParameters));
}

/// <summary>
/// All persistence comes from the AggregateRepository base; this class only binds the identifier,
/// aggregate and model types and supplies the store.
/// </summary>
public class CompassProgramRunRepository : AggregateRepository<CompassProgramRunIdentifier, CompassProgramRunAggregate, CompassProgramRunModel>, ICompassProgramRunRepository
{
    public CompassProgramRunRepository(InsightsStore store)
        : base(store)
    {
    }
}

/*
 * Handles methylation program runs: reads and writes over the shared InsightsStore, plus queuing
 * of results-run commands onto CommandQueue. Single runs come from QueryFilter.GetById, while
 * summaries come from InsightsRead.Summaries, restricted to one account's key prefix and to
 * entries modified on or after a given time.
 */
using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.MethylationProgramRun;

public class MethylationProgramRunReader : IMethylationProgramRunReader
{
    private readonly InsightsStore store;

    public MethylationProgramRunReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The lookup runs synchronously, so its exceptions come from this call rather than from the
    /// awaited task.
    /// </summary>
    public Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<MethylationProgramRunModel>(store, query));

    /// <summary>
    /// The account scopes the listing through the key prefix, so account 12 lists keys starting
    /// "Accounts/12/MethylationProgramRuns/". BlobModifiedOnOrAfter and PageParameters are passed
    /// through unchanged.
    /// </summary>
    public Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(MethylationProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsRead.Summaries<ProgramRunBlobSummaryModel>(store, $"Accounts/{query.AccountId}/MethylationProgramRuns/", query.BlobModifiedOnOrAfter, query.PageParameters));
}

/// <summary>
/// Only passes the store to AggregateRepository.
/// </summary>
public class MethylationProgramRunRepository : AggregateRepository<MethylationProgramRunIdentifier, MethylationProgramRunAggregate, MethylationProgramRunModel>, IMethylationProgramRunRepository
{
    public MethylationProgramRunRepository(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Only commands carrying MethylationProgramRunResultsRunRunRequest can be queued through this
/// class.
/// </summary>
public class MethylationProgramRunCommandEnqueuer : IMethylationProgramRunCommandEnqueuer
{
    private readonly CommandQueue queue;

    public MethylationProgramRunCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    /// <summary>
    /// Returns the queue's task, so the caller's await covers the enqueue itself.
    /// </summary>
    public Task EnqueueAsync(MethylationProgramRunCommand<MethylationProgramRunResultsRunRunRequest> command, CancellationToken cancellationToken = default) =>
        queue.EnqueueAsync(command);
}

/*
 * Reads, stores and queues scan count runs. The reader answers id lookups and paged lists through
 * QueryFilter. It returns the last document of ScanCountRuns, or throws ObjectNotFoundException
 * when the collection is empty, and it issues run ids from a single sequence. The repository
 * persists through AggregateRepository, and the enqueuer puts run commands on the host's
 * CommandQueue instead of running them inline.
 */
using Backend.Host;
using Bratalor.SessionCounter.Domain.ScanCountRun.Aggregate;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;
using Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;
using Bratalor.SessionCounter.Domain.ScanCountRun.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.SessionCounter.ScanCountRun;

public class ScanCountRunReader : IScanCountRunReader
{
    private readonly SessionCounterStore store;
    private readonly IdSequence ids;

    public ScanCountRunReader(SessionCounterStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    public Task<ScanCountRunModel> HandleAsync(ScanCountRunGetByIdQuery query) =>
        Task.FromResult(QueryFilter.GetById<ScanCountRunModel>(store, query));

    /// <summary>
    /// Unlike the other session counter readers, this list goes through QueryFilter.Find rather
    /// than Pages, so paging and filtering follow that helper.
    /// </summary>
    public Task<PagedResult<ScanCountRunModel>> HandleAsync(ScanCountRunGetAllQuery query) =>
        Task.FromResult(QueryFilter.Find<ScanCountRunModel>(store, query));

    /// <summary>The run created last.</summary>
    public Task<ScanCountRunModel> HandleAsync(ScanCountRunGetLastQuery query) =>
        Task.FromResult(store.Collection("ScanCountRuns").LastOrDefault()?.ToModel<ScanCountRunModel>()
            ?? throw new ObjectNotFoundException("No scan count run was found."));

    /// <summary>
    /// One fixed key serves all runs, so run ids form a single sequence.
    /// </summary>
    public Task<string> HandleAsync(ScanCountRunGetNextIdQuery query) => ids.NextAsync("ScanCountRuns");
}

public class ScanCountRunRepository : AggregateRepository<ScanCountRunIdentifier, ScanCountRunAggregate, ScanCountRunModel>, IScanCountRunRepository
{
    public ScanCountRunRepository(SessionCounterStore store)
        : base(store)
    {
    }
}

/// <summary>Hands the run command to the host's queue, whose worker gives it to the command handler.</summary>
public class ScanCountRunCommandEnqueuer : IScanCountRunCommandEnqueuer
{
    private readonly CommandQueue queue;

    public ScanCountRunCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    /// <summary>
    /// The returned task covers only placing the command on the queue, not carrying out the run.
    /// </summary>
    public Task EnqueueAsync(ScanCountRunCommand<RunRunRequest> command) => queue.EnqueueAsync(command);
}

/*
 * Starts, runs and cancels scan count runs. Creating a run first refuses to go on while the last
 * run is unfinished. It then asks the reader for the next id, inserts a Pending aggregate and,
 * when the request asks, enqueues a RunRunRequest command for that run. Running and cancelling are
 * passed to a RunHost built over the same repository and the injected run runner.
 */
using System;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Run.Commands;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using ZettaVision.CloudCore.Domain.Run.Infrastructure;
using ZettaVision.CloudCore.Domain.Run.Models;
using Bratalor.SessionCounter.Domain.ScanCountRun.Aggregate;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure;
using Bratalor.SessionCounter.Domain.ScanCountRun.Queries;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Commands;

public class ScanCountRunCommandHandler : IScanCountRunCommandHandler
{
    /// <summary>
    /// Shared by the run and cancel handlers; built once in the constructor from the repository and
    /// the runner.
    /// </summary>
    private readonly RunHost<ScanCountRunIdentifier, ScanCountRunAggregate, Models.ScanCountRunModel> runHost;
    private readonly IScanCountRunCommandEnqueuer scanCountRunCommandEnqueuer;
    private readonly IScanCountRunReader scanCountRunReader;
    private readonly IScanCountRunRepository scanCountRunRepository;

    public ScanCountRunCommandHandler(IScanCountRunRepository scanCountRunRepository,
        IScanCountRunReader scanCountRunReader,
        IScanCountRunCommandEnqueuer scanCountRunCommandEnqueuer,
        IRunRunner<ScanCountRunIdentifier> runRunner)
    {
        this.scanCountRunRepository = scanCountRunRepository;
        this.scanCountRunReader = scanCountRunReader;
        this.scanCountRunCommandEnqueuer = scanCountRunCommandEnqueuer;
        runHost = new RunHost<ScanCountRunIdentifier, ScanCountRunAggregate, Models.ScanCountRunModel>(
            scanCountRunRepository, runRunner);
    }

    public async Task<Models.ScanCountRunModel> HandleAsync(
        ScanCountRunCommand<ScanCountRunCreateRequest> command)
    {
        // Throws InvalidOperationException before any id is taken when the last run is not
        // Completed, Faulted or Cancelled.
        await ValidateNotAlreadyRunningAsync().ConfigureAwait(false);

        var insertTries = 0;
        Models.ScanCountRunModel model;

        while (true)
        {
            try
            {
                // The next id is fetched again on each attempt, so a retry after
                // OptimisticConcurrencyException uses a fresh id rather than the previous one. The
                // id is written into command.Identifier, which the queued run command later
                // reuses.
                command.Identifier.Id = await scanCountRunReader
                    .HandleAsync(new ScanCountRunGetNextIdQuery()).ConfigureAwait(false);

                var aggregate = new ScanCountRunAggregate(command.Identifier, command.Request);
                model = await scanCountRunRepository
                    .InsertAsync(aggregate, command.CreatedByUserId).ConfigureAwait(false);
                break;
            }
            catch (OptimisticConcurrencyException)
            {
                // ReSharper disable once RedundantAssignment
                insertTries++;
                // The counter reaches 5 on the fifth failure, which is rethrown unchanged; the
                // first four failures each wait half a second before looping.
                if (insertTries >= 5)
                {
                    throw;
                }

                await Task.Delay(TimeSpan.FromSeconds(0.5)).ConfigureAwait(false);
            }
        }

        // Queue a Run Command if needed, so it can be run later.
        if (command.Request.Enqueue)
        {
            // The identifier keeps the Id set during the insert loop but drops its ETag, so the
            // queued command carries no version tag.
            command.Identifier.ETag = null;
            var runCommand = new ScanCountRunCommand<RunRunRequest>(command.Identifier, new RunRunRequest(),
                command.CreatedByUserId);
            // Reached only after a successful insert, so a failed insert never queues a run.
            await scanCountRunCommandEnqueuer.EnqueueAsync(runCommand).ConfigureAwait(false);
        }

        return model;
    }

    public async Task<Models.ScanCountRunModel> HandleAsync(
        ScanCountRunCommand<RunCancelRequest> command)
    {
        // Cancelling and running are handled entirely by RunHost from the identifier and the user
        // id.
        return await runHost.CancelAsync(command.Identifier, command.CreatedByUserId).ConfigureAwait(false);
    }

    public async Task HandleAsync(ScanCountRunCommand<RunRunRequest> command)
    {
        await runHost.RunAsync(command.Identifier, command.CreatedByUserId).ConfigureAwait(false);
    }

    /// <summary>
    /// A missing last run, reported as ObjectNotFoundException, counts as nothing running, so the
    /// first run can start. Any other state, for example Pending, counts as running and blocks
    /// creation.
    /// </summary>
    private async Task ValidateNotAlreadyRunningAsync()
    {
        try
        {
            var lastRun = await scanCountRunReader.HandleAsync(new ScanCountRunGetLastQuery())
                .ConfigureAwait(false);
            if (lastRun.State == RunStateEnum.Completed ||
                lastRun.State == RunStateEnum.Faulted ||
                lastRun.State == RunStateEnum.Cancelled)
            {
                return;
            }

            throw new InvalidOperationException(
                $"Cannot start a Setup Run if one is already running.  The current run {lastRun.Id} has a state of {lastRun.State}");
        }
        catch (ObjectNotFoundException)
        {
        }
    }
}

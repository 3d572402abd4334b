// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Run.Aggregate;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using ZettaVision.CloudCore.Domain.Run.Infrastructure;
using ZettaVision.CloudCore.Domain.Run.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace ZettaVision.CloudCore.Domain.Run.Commands;

/// <summary>
/// Runs and cancels stored runs of one aggregate type: the run's state is saved as Running before the runner
/// starts, then Completed, or Faulted with the error when the runner throws.
/// </summary>
public class RunHost<TIdentifier, TAggregate, TModel>
    where TAggregate : RunAggregate
{
    private readonly IAggregateRepository<TIdentifier, TAggregate, TModel> repository;
    private readonly IRunRunner<TIdentifier> runner;

    public RunHost(IAggregateRepository<TIdentifier, TAggregate, TModel> repository, IRunRunner<TIdentifier> runner)
    {
        this.repository = repository;
        this.runner = runner;
    }

    public async Task<TModel> CancelAsync(TIdentifier identifier, string userId)
    {
        var run = await repository.LoadAsync(identifier).ConfigureAwait(false);
        run.Aggregate.Apply(new RunCancelRequest());
        return await repository.UpdateAsync(run, userId).ConfigureAwait(false);
    }

    public async Task RunAsync(TIdentifier identifier, string userId)
    {
        var run = await repository.LoadAsync(identifier).ConfigureAwait(false);
        // A run cancelled or finished before its turn came is not started.
        if (run.Aggregate.State is RunStateEnum.Cancelled or RunStateEnum.Completed)
        {
            return;
        }

        run.Aggregate.Apply(new RunRunRequest());
        await repository.UpdateAsync(run, userId).ConfigureAwait(false);
        try
        {
            await runner.RunAsync(identifier).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            run = await repository.LoadAsync(identifier).ConfigureAwait(false);
            run.Aggregate.Apply(new RunErrorRequest { Error = exception.ToString() });
            await repository.UpdateAsync(run, userId).ConfigureAwait(false);
            throw;
        }

        run = await repository.LoadAsync(identifier).ConfigureAwait(false);
        if (run.Aggregate.State != RunStateEnum.Cancelled)
        {
            run.Aggregate.Apply(new RunCompletedRequest());
            await repository.UpdateAsync(run, userId).ConfigureAwait(false);
        }
    }
}

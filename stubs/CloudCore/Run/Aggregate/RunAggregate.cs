// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace ZettaVision.CloudCore.Domain.Run.Aggregate;

/// <summary>
/// Base of a run's aggregate: its state, start time and duration. The Apply overloads move the state as a run
/// host drives it (run, cancel, complete, fail).
/// </summary>
public abstract class RunAggregate : IAggregate
{
    protected RunAggregate()
    {
        RunDate = DateTime.UtcNow;
    }

    public string Id { get; protected set; }

    public RunStateEnum State { get; protected set; }

    public DateTime RunDate { get; protected set; }

    public TimeSpan Duration { get; protected set; }

    public string Error { get; protected set; }

    public void Apply(RunRunRequest request)
    {
        State = RunStateEnum.Running;
        RunDate = DateTime.UtcNow;
        Duration = TimeSpan.Zero;
        Error = null;
    }

    public void Apply(RunCancelRequest request)
    {
        State = RunStateEnum.Cancelled;
        UpdateDuration();
    }

    public void Apply(RunCompletedRequest request)
    {
        State = RunStateEnum.Completed;
        UpdateDuration();
    }

    public void Apply(RunErrorRequest request)
    {
        State = RunStateEnum.Faulted;
        Error = request.Error;
        UpdateDuration();
    }

    /// <summary>Duration becomes the time since the run started.</summary>
    protected void UpdateDuration()
    {
        Duration = DateTime.UtcNow - RunDate;
    }
}

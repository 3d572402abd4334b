// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Run.Models;

/// <summary>Where a run stands; Completed, Cancelled, Faulted and Error are final.</summary>
public enum RunStateEnum
{
    New,
    Pending,
    Initializing,
    Running,
    Waiting,
    Completed,
    Cancelled,
    Faulted,
    Error,
}

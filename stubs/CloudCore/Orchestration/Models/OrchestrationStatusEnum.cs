// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Orchestration.Models;

/// <summary>
/// Where an orchestration stands. A run that ended well is Completed; Succeeded and Success are other names of
/// that same value, which some callers use. A run that ended on an error is CompletedWithError.
/// </summary>
public enum OrchestrationStatusEnum
{
    Unknown = 0,
    Running = 1,
    Completed = 2,
    ContinuedAsNew = 3,
    Failed = 4,
    Canceled = 5,
    Terminated = 6,
    Pending = 7,
    CompletedWithError = 8,
    Succeeded = Completed,
    Success = Completed,
}

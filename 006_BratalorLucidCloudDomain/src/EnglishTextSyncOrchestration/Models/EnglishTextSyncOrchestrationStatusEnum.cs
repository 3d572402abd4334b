namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;

/// <summary>
/// The states of a sync run, numbered as the orchestration states so that one casts to the other.
/// </summary>
public enum EnglishTextSyncOrchestrationStatusEnum
{
    Unknown = 0,
    Running = 1,
    Completed = 2,
    Failed = 4,
    Terminated = 6,
    Pending = 7,
}

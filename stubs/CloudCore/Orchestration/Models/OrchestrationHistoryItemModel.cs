// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Orchestration.Models;

/// <summary>One step in an orchestration's history.</summary>
public class OrchestrationHistoryItemModel
{
    public string EventType { get; set; }

    public DateTime Timestamp { get; set; }

    public DateTime? ScheduledTime { get; set; }

    public TimeSpan? Duration { get; set; }

    public string FunctionName { get; set; }

    public string OrchestrationStatus { get; set; }

    public string Reason { get; set; }

    public string Details { get; set; }
}

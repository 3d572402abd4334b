namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;

/// <summary>
/// How many jobs were past their warning time, and whether a message about them went out.
/// </summary>
public class LastOrchestrationMonitorOrchestrationProgressModel
{
    public int PastWarningThresholdCount { get; set; }

    public bool NotificationSent { get; set; }
}

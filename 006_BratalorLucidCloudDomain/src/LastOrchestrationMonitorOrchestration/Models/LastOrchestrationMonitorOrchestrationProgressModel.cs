namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;

/// <summary>
/// SHELL
/// </summary>
public class LastOrchestrationMonitorOrchestrationProgressModel
{
}

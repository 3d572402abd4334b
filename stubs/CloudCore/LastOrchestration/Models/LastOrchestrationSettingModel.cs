// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.LastOrchestration.Models;

/// <summary>Thresholds for one orchestration Type.</summary>
public class LastOrchestrationSettingModel
{
    public string Type { get; set; }

    public TimeSpan? WarningThreshold { get; set; }

    public TimeSpan? AutoRestartThreshold { get; set; }
}

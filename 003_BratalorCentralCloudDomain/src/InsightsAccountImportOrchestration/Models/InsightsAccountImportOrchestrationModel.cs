using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;

/// <summary>
/// A stored import run; Progress records where it stopped so the next run can resume there.
/// </summary>
public class InsightsAccountImportOrchestrationModel : OrchestrationModel
{
	[Required]
	public InsightsAccountImportOrchestrationInputModel Input { get; set; }
	public InsightsAccountImportOrchestrationProgressModel Progress { get; set; }
}

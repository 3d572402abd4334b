namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;

/// <summary>
/// Options for a new run; Full starts from the oldest account instead of where the last run stopped.
/// </summary>
public class InsightsAccountImportOrchestrationCreateInputModel
{
	public bool Full { get; set; }
	public bool ActiveOnly { get; set; }
	public bool HasStripeSubscriptionOnly { get; set; }
	public bool ProfessionalOnly { get; set; }
	public bool SkipCompleted { get; set; }
}

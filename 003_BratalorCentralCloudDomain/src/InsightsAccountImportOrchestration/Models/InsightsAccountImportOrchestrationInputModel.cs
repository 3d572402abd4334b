namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;

/// <summary>
/// The filters of a run and the created date it starts from; null starts from the oldest account.
/// </summary>
public class InsightsAccountImportOrchestrationInputModel
{
	public DateTime? CheckOnOrAfter { get; set; }
	public bool ActiveOnly { get; set; }
	public bool HasStripeSubscriptionOnly { get; set; }
	public bool ProfessionalOnly { get; set; }
	public bool SkipCompleted { get; set; }
}

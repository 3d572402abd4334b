namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;

/// <summary>
/// Totals from one processing pass; HasMore asks for another pass.
/// </summary>
public class InsightsAccountImportOrchestrationProcessResultModel
{
	public int CompletedCount { get; set; }
	public int SkippedCount { get; set; }
	public int ErrorCount { get; set; }
	public DateTime? LastCheckedCreatedDate { get; set; }
	public bool HasMore { get; set; }
}

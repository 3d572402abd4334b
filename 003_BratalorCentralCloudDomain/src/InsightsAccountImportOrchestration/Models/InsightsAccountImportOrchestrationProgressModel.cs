namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;

/// <summary>
/// Running totals kept on a run; LastCheckedCreatedDate is where the next run resumes.
/// </summary>
public class InsightsAccountImportOrchestrationProgressModel
{
	public int CompletedCount { get; set; }
	public int SkippedCount { get; set; }
	public int ErrorCount { get; set; }
	public DateTime? LastCheckedCreatedDate { get; set; }
}

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Queries;

/// <summary>
/// Asks for the most recent run that completed.
/// </summary>
public class InsightsAccountImportOrchestrationGetLastSuccessfulQuery
{
}

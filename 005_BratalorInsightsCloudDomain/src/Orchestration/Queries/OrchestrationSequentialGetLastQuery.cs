namespace Bratalor.Insights.Cloud.Domain.Orchestration.Queries
{
    /// <summary>
    /// Orchestration sequential get last query.
    /// </summary>
    public class OrchestrationSequentialGetLastQuery
    {
    }
}

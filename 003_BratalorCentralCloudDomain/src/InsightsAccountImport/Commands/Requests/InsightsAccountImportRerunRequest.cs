namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests
{
    /// <summary>
    /// Runs an existing import again.
    /// </summary>
    public class InsightsAccountImportRerunRequest : IInsightsAccountImportRequest
    {
    }
}

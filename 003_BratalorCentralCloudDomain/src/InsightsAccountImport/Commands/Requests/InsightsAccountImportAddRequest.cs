namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests
{
    /// <summary>
    /// Starts the import of the account the identifier names.
    /// </summary>
    public class InsightsAccountImportAddRequest : IInsightsAccountImportRequest
    {
    }
}

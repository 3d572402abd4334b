namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands;

/// <summary>
/// Collection names of the application's own records.
/// </summary>
public static class ApplicationCoreIdentifiers
{
    public const string AccountMetricOrchestration = "AccountMetricOrchestrations";
}

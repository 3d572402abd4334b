using Bratalor.Salesforce.Domain;

namespace Backend.Central.Stubs;

/// <summary>
/// The Salesforce accounts and partners that Central's syncs read, in the Salesforce stand-in: loaded once at start from
/// the data file that the setting Central:SalesforceDataFile names (a path relative to the app base directory; the store
/// stays empty when the setting is unset or something loaded it already), as the Pro and Compass records are.
/// </summary>
public class SalesforceData : IHostedService
{
    public SalesforceData(SalesforceStore salesforce, IConfiguration configuration)
    {
        if (configuration["Central:SalesforceDataFile"] is { Length: > 0 } file && !salesforce.Accounts.Any())
            salesforce.Load(Path.Combine(AppContext.BaseDirectory, file));
    }

    public Task StartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}

using Stubs.Jalreza;

namespace Backend.Insights.DistributorProductSyncOrchestration;

/// <summary>
/// The Jalreza store's products, loaded into its in-memory stand-in once, at start, from the data file that the setting
/// Insights:Jalreza:DataFile names (a path relative to the app base directory; the store stays empty when it is unset
/// or something loaded it already).
/// </summary>
public class JalrezaSource : IHostedService
{
    public JalrezaSource(JalrezaStore store, IConfiguration configuration)
    {
        if (configuration["Insights:Jalreza:DataFile"] is { Length: > 0 } file && !store.GetProducts().Any())
            store.Load(Path.Combine(AppContext.BaseDirectory, file));
    }

    public Task StartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}

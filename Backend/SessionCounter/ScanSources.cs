using Bratalor.Compass.WebClient.Domain;
using Bratalor.Pro.WebClient.Domain;

namespace Backend.SessionCounter;

/// <summary>
/// The Pro and Compass services that scan count runs read, as their in-memory stand-ins: loaded once from the data
/// files that the settings SessionCounter:ProDataFile and SessionCounter:CompassDataFile name (paths relative to the
/// app base directory; a store stays empty when its setting is unset or something loaded it already).
/// </summary>
public class ScanSources : IHostedService
{
    public ScanSources(ProStore pro, CompassStore compass, IConfiguration configuration)
    {
        Pro = pro;
        Compass = compass;
        if (configuration["SessionCounter:ProDataFile"] is { Length: > 0 } proFile && !pro.Clinics.Any())
            pro.Load(Path.Combine(AppContext.BaseDirectory, proFile));
        if (configuration["SessionCounter:CompassDataFile"] is { Length: > 0 } compassFile && !compass.Accounts.Any())
            compass.Load(Path.Combine(AppContext.BaseDirectory, compassFile));
    }

    public ProStore Pro { get; }

    // Started with the host, so that the Pro and Compass records are there for Central too.
    public Task StartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;

    public CompassStore Compass { get; }

    /// <summary>Within [start, end), as the runner splits months; a bound left null is open.</summary>
    public static bool In(DateTimeOffset? date, DateTime? start, DateTime? end) =>
        date != null && (start == null || date >= new DateTimeOffset(start.Value.ToUniversalTime()))
            && (end == null || date < new DateTimeOffset(end.Value.ToUniversalTime()));
}

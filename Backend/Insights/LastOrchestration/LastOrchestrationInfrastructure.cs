/*
 * Serves the orchestration monitoring thresholds from a list bound from configuration once, at
 * construction. The FromCache methods read that in-memory list and do no other caching.
 */
using Bratalor.Insights.Cloud.Domain.LastOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.LastOrchestration.Models;

namespace Backend.Insights.LastOrchestration;

/// <summary>The thresholds of the setting Insights:LastOrchestrationSettings (Type, WarningThreshold, AutoRestartThreshold).</summary>
public class LastOrchestrationSettingsReader : ILastOrchestrationSettingsReader
{
    private readonly List<LastOrchestrationSettingModel> settings;

    public LastOrchestrationSettingsReader(IConfiguration configuration)
    {
        settings = configuration.GetSection("Insights:LastOrchestrationSettings").Get<List<LastOrchestrationSettingModel>>() ?? new List<LastOrchestrationSettingModel>();
    }

    /// <summary>
    /// Returns the list itself, not a copy, so a caller that casts and changes it alters what later
    /// calls see.
    /// </summary>
    public Task<IEnumerable<LastOrchestrationSettingModel>> ReadFromCacheAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<LastOrchestrationSettingModel>>(settings);

    /// <summary>
    /// Type is compared case-sensitively, and an unknown type gives null rather than an exception.
    /// </summary>
    public Task<LastOrchestrationSettingModel> GetByTypeFromCacheAsync(string type, CancellationToken cancellationToken = default) =>
        Task.FromResult(settings.FirstOrDefault(s => s.Type == type));
}

/*
 * Reads the advanced food program run settings and binds them to their model, caching the result
 * under a single key.
 */
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Backend.Insights.AdvancedFoodProgramRun;

/// <summary>The program's configuration, from the setting Insights:AdvancedFoodProgramRun, kept in the cache.</summary>
public class AdvancedFoodProgramRunConfigReader : IAdvancedFoodProgramRunConfigReader
{
    private readonly IConfiguration configuration;
    private readonly ICache cache;

    public AdvancedFoodProgramRunConfigReader(IConfiguration configuration, ICache cache)
    {
        this.configuration = configuration;
        this.cache = cache;
    }

    /// <summary>
    /// The cache key is the model's type name. When the cache has no entry, the factory binds the
    /// section. If the section is missing, or binds to null, the factory throws
    /// InvalidOperationException and no model is returned. The cached value is then wrapped in a
    /// finished task.
    /// </summary>
    public Task<AdvancedFoodProgramRunConfigModel> ReadFromCacheAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult(cache.GetOrAdd(nameof(AdvancedFoodProgramRunConfigModel), () => configuration.GetSection("Insights:AdvancedFoodProgramRun").Get<AdvancedFoodProgramRunConfigModel>()
            ?? throw new InvalidOperationException("Insights:AdvancedFoodProgramRun is not set.")));
}

/*
 * Supplies the program-run configuration by binding a configuration section once and serving later
 * calls from the cache.
 */
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;

namespace Backend.Insights.BasicFoodProgramRun;

/// <summary>The program's configuration, from the setting Insights:BasicFoodProgramRun, kept in the cache.</summary>
public class BasicFoodProgramRunConfigReader : IBasicFoodProgramRunConfigReader
{
    private readonly IConfiguration configuration;
    private readonly ICache cache;

    public BasicFoodProgramRunConfigReader(IConfiguration configuration, ICache cache)
    {
        this.configuration = configuration;
        this.cache = cache;
    }

    /// <summary>
    /// On the first call the section is bound and stored under the key
    /// BasicFoodProgramRunConfigModel with no expiry. Later changes to the setting are not seen
    /// while that entry lives. An absent section binds to null, and the factory then throws
    /// InvalidOperationException instead of caching null.
    /// </summary>
    public Task<BasicFoodProgramRunConfigModel> ReadFromCacheAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult(cache.GetOrAdd(nameof(BasicFoodProgramRunConfigModel), () => configuration.GetSection("Insights:BasicFoodProgramRun").Get<BasicFoodProgramRunConfigModel>()
            ?? throw new InvalidOperationException("Insights:BasicFoodProgramRun is not set.")));
}

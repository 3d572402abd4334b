using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Infrastructure;
using ZettaVision.CloudCore.Domain.LastOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.LastOrchestration.Models;

namespace Backend.Lucid.Common;

// What Lucid keeps in its settings (the "Lucid" section of appsettings.json) rather than in its store.

public class CommonConfig : ICommonConfig
{
    private readonly IConfiguration configuration;

    public CommonConfig(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public bool IsProduction => configuration.GetValue<bool>("Lucid:IsProduction");

    public string CustomerPortalBaseUrl => configuration["Lucid:CustomerPortalBaseUrl"];
}

/// <summary>The languages the app is translated into.</summary>
/// <summary>The HTML around every notification e-mail; the body goes where it says {{Content}}.</summary>
public class NotificationEmailBaseTemplateReader : INotificationEmailBaseTemplateReader
{
    private readonly IConfiguration configuration;

    public NotificationEmailBaseTemplateReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public Task<string> GetAsync(CancellationToken cancellationToken = default) => Task.FromResult(configuration["Lucid:NotificationEmailBaseTemplate"]);
}

/// <summary>Warning and restart thresholds per orchestration type.</summary>
public class LastOrchestrationSettingsReader : ILastOrchestrationSettingsReader
{
    private readonly IConfiguration configuration;

    public LastOrchestrationSettingsReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public Task<IEnumerable<LastOrchestrationSettingModel>> ReadFromCacheAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<LastOrchestrationSettingModel>>(configuration.GetSection("Lucid:LastOrchestrationSettings").Get<List<LastOrchestrationSettingModel>>() ?? new());
}

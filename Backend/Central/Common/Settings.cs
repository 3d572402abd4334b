// What Central keeps in its settings (the "Central" section of appsettings.json) rather than in its store.
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using ZettaVision.CloudCore.Domain.LastOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.LastOrchestration.Models;

namespace Backend.Central.Common;

/// <summary>
/// Each property reads its "Central:" key at call time, so a reloaded configuration is seen at
/// once; an absent key gives null.
/// </summary>
public class CommonConfiguration : ICommonConfiguration
{
    private readonly IConfiguration configuration;

    public CommonConfiguration(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public string ApiBaseUrl => configuration["Central:ApiBaseUrl"];

    public string InsightsCustomerPortalBaseUrl => configuration["Central:InsightsCustomerPortalBaseUrl"];

    public string ChargifyDefaultGatewayHandle => configuration["Central:ChargifyDefaultGatewayHandle"];

    public string ChargifyCyberSourceUsdGatewayHandle => configuration["Central:ChargifyCyberSourceUsdGatewayHandle"];

    public string ChargifyCyberSourceEurGatewayHandle => configuration["Central:ChargifyCyberSourceEurGatewayHandle"];

    /// <summary>
    /// GetValue&lt;bool&gt; yields false when the key is absent, so only an explicit true makes
    /// this true.
    /// </summary>
    public bool IsProduction => configuration.GetValue<bool>("Central:IsProduction");

    public string ChargifyPaymentPlanProductId => configuration["Central:ChargifyPaymentPlanProductId"];

    public string ChargifyPaymentPlanProductHandle => configuration["Central:ChargifyPaymentPlanProductHandle"];

    public string StoreBaseUrl => configuration["Central:StoreBaseUrl"];

    public string StoreDefaultLucidBusinessPromotionId => configuration["Central:StoreDefaultLucidBusinessPromotionId"];
}

/// <summary>The HTML around every e-mail built from a template (Central:BaseEmailTemplate).</summary>
public class BaseEmailTemplateReader : IBaseEmailTemplateReader
{
    private readonly IConfiguration configuration;

    public BaseEmailTemplateReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// Returns null when Central:BaseEmailTemplate is not set.
    /// </summary>
    public Task<string> GetAsStringAsync(CancellationToken cancellationToken = default) => Task.FromResult(configuration["Central:BaseEmailTemplate"]);
}

/// <summary>Legacy NetSuite customers that were merged: each group of Central:LegacyCustomerMappings lists related ids.</summary>
public class LegacyCustomerMappingReader : ILegacyCustomerMappingReader
{
    private readonly IConfiguration configuration;

    public LegacyCustomerMappingReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// Binds the section as a list of id groups and keeps every group that contains the id. It then
    /// flattens those groups and drops both the id itself and any duplicates. Example: groups [A,B]
    /// and [B,C] with id B give A,B,B,C, then A and C. An id that is in no group, or a missing
    /// section, gives an empty list. Ids compare exactly, case included.
    /// </summary>
    public Task<IEnumerable<string>> GetRelatedLegacyCustomerIdsAsync(string legacyCustomerId) =>
        Task.FromResult<IEnumerable<string>>(configuration.GetSection("Central:LegacyCustomerMappings").Get<List<List<string>>>()?
            .Where(g => g.Contains(legacyCustomerId)).SelectMany(g => g).Where(id => id != legacyCustomerId).Distinct().ToList() ?? new List<string>());
}

/// <summary>Warning and restart thresholds per orchestration type (Central:LastOrchestrationSettings).</summary>
public class LastOrchestrationSettingsReader : ILastOrchestrationSettingsReader
{
    private readonly IConfiguration configuration;

    public LastOrchestrationSettingsReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// The section is bound anew on each call as a list of LastOrchestrationSettingModel; a missing
    /// section gives an empty list rather than null.
    /// </summary>
    public Task<IEnumerable<LastOrchestrationSettingModel>> ReadFromCacheAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<LastOrchestrationSettingModel>>(configuration.GetSection("Central:LastOrchestrationSettings").Get<List<LastOrchestrationSettingModel>>() ?? new());
}

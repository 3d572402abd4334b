using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.JalrezaReferralCodeSyncOrchestration;

public class JalrezaReferralCodeSyncOrchestrationRepository : OrchestrationRepository<JalrezaReferralCodeSyncOrchestrationIdentifier, JalrezaReferralCodeSyncOrchestrationModel>, IJalrezaReferralCodeSyncOrchestrationRepository
{
    public JalrezaReferralCodeSyncOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class JalrezaReferralCodeSyncOrchestrationReader : InsightsOrchestrationReader<JalrezaReferralCodeSyncOrchestrationIdentifier, JalrezaReferralCodeSyncOrchestrationModel>, IJalrezaReferralCodeSyncOrchestrationReader
{
    public JalrezaReferralCodeSyncOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}


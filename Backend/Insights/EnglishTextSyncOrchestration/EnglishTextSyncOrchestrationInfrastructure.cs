using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.EnglishTextSyncOrchestration;

public class EnglishTextSyncOrchestrationRepository : OrchestrationRepository<EnglishTextSyncOrchestrationIdentifier, EnglishTextSyncOrchestrationModel>, IEnglishTextSyncOrchestrationRepository
{
    public EnglishTextSyncOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class EnglishTextSyncOrchestrationReader : InsightsOrchestrationReader<EnglishTextSyncOrchestrationIdentifier, EnglishTextSyncOrchestrationModel>, IEnglishTextSyncOrchestrationReader
{
    public EnglishTextSyncOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}


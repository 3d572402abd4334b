/*
 * Stores English text sync orchestration records by handing LucidStore to OrchestrationRepository
 * with this kind's identifier and model types. All behaviour comes from that base.
 */
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.EnglishTextSyncOrchestration;

public class EnglishTextSyncOrchestrationRepository : OrchestrationRepository<EnglishTextSyncOrchestrationIdentifier, EnglishTextSyncOrchestrationModel>, IEnglishTextSyncOrchestrationRepository
{
    public EnglishTextSyncOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}

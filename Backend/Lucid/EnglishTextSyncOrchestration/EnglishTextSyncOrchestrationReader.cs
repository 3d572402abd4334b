/*
 * Reads English text sync orchestration records through OrchestrationReader, which returns them by
 * id, newest first by creation date, or just the newest one.
 */
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.EnglishTextSyncOrchestration;

public class EnglishTextSyncOrchestrationReader : OrchestrationReader<EnglishTextSyncOrchestrationIdentifier, EnglishTextSyncOrchestrationModel>, IEnglishTextSyncOrchestrationReader
{
    public EnglishTextSyncOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}

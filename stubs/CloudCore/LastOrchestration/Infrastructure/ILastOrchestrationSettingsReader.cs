// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.LastOrchestration.Models;

namespace ZettaVision.CloudCore.Domain.LastOrchestration.Infrastructure;

public interface ILastOrchestrationSettingsReader
{
    Task<IEnumerable<LastOrchestrationSettingModel>> ReadFromCacheAsync(CancellationToken cancellationToken = default);
}

using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;

/// <summary>
/// Reads LastOrchestrationMonitorOrchestration records.
/// </summary>
public interface ILastOrchestrationMonitorOrchestrationReader : IOrchestrationSequentialReader<LastOrchestrationMonitorOrchestrationModel>
{
}

using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Infrastructure;

/// <summary>
/// Reads AccountMetricOrchestration records.
/// </summary>
public interface IAccountMetricOrchestrationReader : IOrchestrationSequentialReader<AccountMetricOrchestrationModel>
{
}

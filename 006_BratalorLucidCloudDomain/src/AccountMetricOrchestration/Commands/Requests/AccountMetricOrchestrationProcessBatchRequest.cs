using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class AccountMetricOrchestrationProcessBatchRequest : IAggregateRequest
{
}

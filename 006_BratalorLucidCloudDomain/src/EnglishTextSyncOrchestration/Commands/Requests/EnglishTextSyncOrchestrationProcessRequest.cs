using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class EnglishTextSyncOrchestrationProcessRequest : IAggregateRequest
{
}

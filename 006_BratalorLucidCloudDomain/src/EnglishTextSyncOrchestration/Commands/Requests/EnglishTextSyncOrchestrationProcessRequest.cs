using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands.Requests;

/// <summary>
/// Brings the English texts in line with the records changed since the cut-off date.
/// </summary>
public class EnglishTextSyncOrchestrationProcessRequest : IAggregateRequest
{
    public EnglishTextSyncOrchestrationInputModel Input { get; set; }
}

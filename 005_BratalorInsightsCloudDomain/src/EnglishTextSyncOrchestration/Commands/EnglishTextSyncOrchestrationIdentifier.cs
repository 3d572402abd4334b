/*
 * Identifies an English text sync orchestration aggregate by Id and, optionally, ETag. The sealed
 * Id override carries the EnglishTextSyncOrchestrations identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands
{
  public class EnglishTextSyncOrchestrationIdentifier : AggregateIdentifier
  {
    public EnglishTextSyncOrchestrationIdentifier()
    {
    }

    public EnglishTextSyncOrchestrationIdentifier(string id)
    {
      Id = id;
    }

    public EnglishTextSyncOrchestrationIdentifier(string id, string eTag)
    {
      Id = id;
      ETag = eTag;
    }

    [Identifier("EnglishTextSyncOrchestrations")]
    public override sealed string Id { get; set; }
  }
}

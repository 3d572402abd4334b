using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests;

/// <summary>
/// Marks the requests that EnglishText commands carry.
/// </summary>
public interface IEnglishTextRequest : IAggregateRequest
{
}

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests;

/// <summary>
/// Marks the requests that TextTranslation commands carry.
/// </summary>
public interface ITextTranslationRequest : IAggregateRequest
{
}

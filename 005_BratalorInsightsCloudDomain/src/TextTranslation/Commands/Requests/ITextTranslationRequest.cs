using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a TextTranslationCommand can carry.
    /// </summary>
    public interface ITextTranslationRequest : IAggregateRequest
    {
    }
}

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a EnglishTextCommand can carry.
    /// </summary>
    public interface IEnglishTextRequest : IAggregateRequest
    {
    }
}

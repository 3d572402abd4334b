using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a TextVerificationCommand can carry.
    /// </summary>
    public interface ITextVerificationRequest : IAggregateRequest
    {
    }
}

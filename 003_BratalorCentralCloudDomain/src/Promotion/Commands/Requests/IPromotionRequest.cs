using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a promotion command can carry.
    /// </summary>
    public interface IPromotionRequest : IAggregateRequest
    {
    }
}

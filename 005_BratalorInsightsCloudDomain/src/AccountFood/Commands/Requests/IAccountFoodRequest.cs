using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountFoodCommand can carry.
    /// </summary>
    public interface IAccountFoodRequest : IAggregateRequest
    {
    }
}

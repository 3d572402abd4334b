using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountCommand can carry.
    /// </summary>
    public interface IAccountRequest : IAggregateRequest
    {
    }
}

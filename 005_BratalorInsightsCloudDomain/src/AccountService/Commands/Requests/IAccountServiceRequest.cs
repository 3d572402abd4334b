using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountServiceCommand can carry.
    /// </summary>
    public interface IAccountServiceRequest : IAggregateRequest
    {
    }
}

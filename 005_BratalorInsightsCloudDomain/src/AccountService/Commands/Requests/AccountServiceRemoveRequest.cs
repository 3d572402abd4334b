using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Commands.Requests
{
    /// <summary>
    /// A model for a request made to queue <see cref="AccountServiceCommand{T}"/>.
    /// </summary>
    public class AccountServiceRemoveRequest : IAccountServiceRequest
    { }
}

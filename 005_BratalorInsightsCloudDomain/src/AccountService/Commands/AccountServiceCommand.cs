using Bratalor.Insights.Cloud.Domain.AccountService.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Commands;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Commands
{
    /// <summary>
    /// Models a command for <see cref="AccountServiceModel"/>.
    /// </summary>
    public class AccountServiceCommand<T> : AggregateCommand<AccountServiceIdentifier, T> where T : IAccountServiceRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountServiceCommand{T}"/> class.
        /// </summary>
        /// <param name="identifier">An (Aggregate) identifier.</param>
        /// <param name="request">A model for a request made to a model of this aggregate.</param>
        /// <param name="userId">The Id of the (platform) user that issued this command.</param>
        public AccountServiceCommand(AccountServiceIdentifier identifier, T request, string userId)
            :base(identifier, request, userId)
        { }
    }
}

/*
 * Wraps an account service group request with its identifier and an optional acting user id, and
 * limits the payload to IAccountServiceGroupRequest types for the base aggregate command.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands
{
    public class AccountServiceGroupCommand<T> : AggregateCommand<AccountServiceGroupIdentifier, T> 
        where T : IAccountServiceGroupRequest
    {
        public AccountServiceGroupCommand(AccountServiceGroupIdentifier identifier, T request, string userId = default) : base(identifier, request, userId)
        {
        }
    }
}

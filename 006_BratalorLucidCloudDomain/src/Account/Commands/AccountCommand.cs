using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands;

/// <summary>
/// Wraps a Account request with its identifier and the acting user.
/// </summary>
public class AccountCommand<T> : AggregateCommand<AccountIdentifier, T>
    where T : IAccountRequest
{
    public AccountCommand(AccountIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}

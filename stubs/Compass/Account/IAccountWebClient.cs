// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): account calls.
using Bratalor.Compass.WebClient.Domain.Account.Commands;
using Bratalor.Compass.WebClient.Domain.Account.Commands.Requests;
using Bratalor.Compass.WebClient.Domain.Account.Models;
using Bratalor.Compass.WebClient.Domain.Account.Queries;

namespace Bratalor.Compass.WebClient.Domain.Account;

public interface IAccountWebClient
{
    Task<AccountResponse> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<string> HandleAsync(AccountCommand<CreateAccountRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(AccountCommand<ChangeAccountNameRequest> command, CancellationToken cancellationToken = default);
}

// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): accounts kept in the CompassStore.
using Bratalor.Compass.WebClient.Domain.Account.Commands;
using Bratalor.Compass.WebClient.Domain.Account.Commands.Requests;
using Bratalor.Compass.WebClient.Domain.Account.Models;
using Bratalor.Compass.WebClient.Domain.Account.Queries;

namespace Bratalor.Compass.WebClient.Domain.Account;

public class InMemoryAccountWebClient : IAccountWebClient
{
    private readonly CompassStore store;

    public InMemoryAccountWebClient(CompassStore store)
    {
        this.store = store;
    }

    public Task<AccountResponse> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            return Task.FromResult(StoreHelpers.Copy<AccountResponse>(store.GetAccount(query.Id)));
    }

    public Task<string> HandleAsync(AccountCommand<CreateAccountRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request;
        if (string.IsNullOrWhiteSpace(request?.AccountName))
            throw new ArgumentException("AccountName is required", nameof(request.AccountName));

        lock (store.Lock)
        {
            var account = new CompassAccount
            {
                Id = store.NewId(),
                AccountName = request.AccountName,
                Admin = request.Admin,
                Owner = request.Owner,
                EntityActivity = StoreHelpers.Touch(null),
            };
            store.Accounts.Add(account);
            return Task.FromResult(account.Id);
        }
    }

    public Task HandleAsync(AccountCommand<ChangeAccountNameRequest> command, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(command.Request?.AccountName))
            throw new ArgumentException("AccountName is required", "AccountName");

        lock (store.Lock)
        {
            var account = store.GetAccount(command.Identifier?.Id);
            account.AccountName = command.Request.AccountName;
            account.EntityActivity = StoreHelpers.Touch(account.EntityActivity);
        }

        return Task.CompletedTask;
    }
}

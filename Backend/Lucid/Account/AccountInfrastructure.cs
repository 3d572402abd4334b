/*
 * Wires the account aggregate to storage and numbering: the repository hands the shared LucidStore
 * to its generic base, which is also typed by the account request interface, and the id generator
 * draws each new account id from IdSequence under the fixed key Accounts.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Account.Commands;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Account;

public class AccountRepository : AggregateRepository<AccountIdentifier, AccountAggregate, AccountModel, IAccountRequest>, IAccountRepository
{
    public AccountRepository(LucidStore store)
        : base(store)
    {
    }
}

public class AccountIdGenerator : IAccountIdGenerator
{
    private readonly IdSequence ids;

    public AccountIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Accounts");
}

/*
 * Stores account service groups through AggregateRepository over LucidStore and numbers them with
 * IdSequence under a key scoped by the owning account.
 */
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountServiceGroup;

public class AccountServiceGroupRepository : AggregateRepository<AccountServiceGroupIdentifier, AccountServiceGroupAggregate, AccountServiceGroupModel>, IAccountServiceGroupRepository
{
    public AccountServiceGroupRepository(LucidStore store)
        : base(store)
    {
    }
}

public class AccountServiceGroupIdGenerator : IAccountServiceGroupIdGenerator
{
    private readonly IdSequence ids;

    public AccountServiceGroupIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// For account 7 the key is Accounts/7/AccountServiceGroups, which differs from other accounts'
    /// keys and from the product-group key.
    /// </summary>
    public Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default) => ids.NextAsync($"Accounts/{accountId}/AccountServiceGroups");
}

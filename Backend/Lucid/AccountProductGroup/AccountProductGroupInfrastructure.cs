/*
 * Provides storage and numbering for product groups that belong to an account: the repository
 * forwards LucidStore to the generic base, and new ids come from IdSequence.
 */
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Infrastructure;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountProductGroup;

public class AccountProductGroupIdGenerator : IAccountProductGroupIdGenerator
{
    private readonly IdSequence ids;

    public AccountProductGroupIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The key embeds the account id, so for account 7 it is Accounts/7/AccountProductGroups and
    /// each account's groups are numbered under their own key.
    /// </summary>
    public Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default) => ids.NextAsync($"Accounts/{accountId}/AccountProductGroups");
}

public class AccountProductGroupRepository : AggregateRepository<AccountProductGroupIdentifier, AccountProductGroupAggregate, AccountProductGroupModel>, IAccountProductGroupRepository
{
    public AccountProductGroupRepository(LucidStore store)
        : base(store)
    {
    }
}

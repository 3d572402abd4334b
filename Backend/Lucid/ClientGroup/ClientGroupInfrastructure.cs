/*
 * Keeps client group aggregates in the Lucid store through the shared aggregate repository, and
 * issues new client group ids from an id sequence that is kept apart for each account.
 */
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Aggregate;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.ClientGroup;

public class ClientGroupRepository : AggregateRepository<ClientGroupIdentifier, ClientGroupAggregate, ClientGroupModel>, IClientGroupRepository
{
    public ClientGroupRepository(LucidStore store)
        : base(store)
    {
    }
}

public class ClientGroupIdGenerator : IClientGroupIdGenerator
{
    private readonly IdSequence ids;

    public ClientGroupIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The sequence key embeds the account id, so each account draws from its own counter under
    /// Accounts/{accountId}/ClientGroups rather than from one counter shared by all accounts.
    /// </summary>
    public Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default) => ids.NextAsync($"Accounts/{accountId}/ClientGroups");
}

/*
 * Stores clients and numbers them per account: the repository forwards LucidStore to
 * AggregateRepository, which is also typed by the client request interface, and the generator
 * draws ids from IdSequence.
 */
using Bratalor.Lucid.Cloud.Domain.Client.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Client.Commands;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Client;

public class ClientRepository : AggregateRepository<ClientIdentifier, ClientAggregate, ClientModel, IClientRequest>, IClientRepository
{
    public ClientRepository(LucidStore store)
        : base(store)
    {
    }
}

public class ClientIdGenerator : IClientIdGenerator
{
    private readonly IdSequence ids;

    public ClientIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// For account 7 the key is Accounts/7/Clients, so client numbering sits under each account's
    /// own key.
    /// </summary>
    public Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default) => ids.NextAsync($"Accounts/{accountId}/Clients");
}

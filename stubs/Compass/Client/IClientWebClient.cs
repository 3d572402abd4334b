// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): client calls, answered from the CompassStore.
using Bratalor.Compass.WebClient.Domain.Client.Models;
using Bratalor.Compass.WebClient.Domain.Client.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Compass.WebClient.Domain.Client;

public interface IClientWebClient
{
    Task<PagedResult<ClientResponse>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryClientWebClient : IClientWebClient
{
    private readonly CompassStore store;

    public InMemoryClientWebClient(CompassStore store)
    {
        this.store = store;
    }

    public Task<PagedResult<ClientResponse>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var clients = store.Clients.Where(c => c.AccountId == query.AccountId).Select(c => StoreHelpers.Copy<ClientResponse>(c)).ToList();
            return Task.FromResult(StoreHelpers.Page(clients, query.PageParameters));
        }
    }
}

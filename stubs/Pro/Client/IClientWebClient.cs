// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): client calls, answered from the ProStore.
using Bratalor.Pro.WebClient.Domain.Client.Models;
using Bratalor.Pro.WebClient.Domain.Client.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Pro.WebClient.Domain.Client;

public interface IClientWebClient
{
    Task<PagedResult<ClientResponse>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryClientWebClient : IClientWebClient
{
    private readonly ProStore store;

    public InMemoryClientWebClient(ProStore store)
    {
        this.store = store;
    }

    public Task<PagedResult<ClientResponse>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var clients = store.Clients.Where(c => c.ClinicId == query.ClinicId).Select(c => StoreHelpers.Copy<ClientResponse>(c)).ToList();
            return Task.FromResult(StoreHelpers.Page(clients, query.PageParameters));
        }
    }
}

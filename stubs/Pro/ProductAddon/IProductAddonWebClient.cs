// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): product add-on calls, answered from the ProStore.
using Bratalor.Pro.WebClient.Domain.ProductAddon.Models;
using Bratalor.Pro.WebClient.Domain.ProductAddon.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Pro.WebClient.Domain.ProductAddon;

/// <summary>
/// Returns one page of JSON copies of all product add-ons, with no filter, under store.Lock.
/// </summary>
public interface IProductAddonWebClient
{
    Task<PagedResult<ProductAddonResponse>> HandleAsync(ProductAddonGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryProductAddonWebClient : IProductAddonWebClient
{
    private readonly ProStore store;

    public InMemoryProductAddonWebClient(ProStore store)
    {
        this.store = store;
    }

    public Task<PagedResult<ProductAddonResponse>> HandleAsync(ProductAddonGetAllQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            return Task.FromResult(StoreHelpers.Page(store.ProductAddons.Select(p => StoreHelpers.Copy<ProductAddonResponse>(p)).ToList(), query.PageParameters));
    }
}

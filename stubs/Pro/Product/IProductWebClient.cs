// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): product calls, answered from the ProStore.
using Bratalor.Pro.WebClient.Domain.Product.Models;
using Bratalor.Pro.WebClient.Domain.Product.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Pro.WebClient.Domain.Product;

/// <summary>
/// Returns one page of JSON copies of all products, unfiltered, under store.Lock.
/// </summary>
public interface IProductWebClient
{
    Task<PagedResult<ProductResponse>> HandleAsync(ProductGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryProductWebClient : IProductWebClient
{
    private readonly ProStore store;

    public InMemoryProductWebClient(ProStore store)
    {
        this.store = store;
    }

    public Task<PagedResult<ProductResponse>> HandleAsync(ProductGetAllQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            return Task.FromResult(StoreHelpers.Page(store.Products.Select(p => StoreHelpers.Copy<ProductResponse>(p)).ToList(), query.PageParameters));
    }
}

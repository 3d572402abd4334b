// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): product calls, answered from the CompassStore.
using Bratalor.Compass.WebClient.Domain.Product.Models;
using Bratalor.Compass.WebClient.Domain.Product.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Compass.WebClient.Domain.Product;

public interface IProductWebClient
{
    Task<PagedResult<ProductResponse>> HandleAsync(ProductGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryProductWebClient : IProductWebClient
{
    private readonly CompassStore store;

    public InMemoryProductWebClient(CompassStore store)
    {
        this.store = store;
    }

    public Task<PagedResult<ProductResponse>> HandleAsync(ProductGetAllQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
            return Task.FromResult(StoreHelpers.Page(store.Products.Select(p => StoreHelpers.Copy<ProductResponse>(p)).ToList(), query.PageParameters));
    }
}

// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Product.Models;
using Bratalor.Chargify.Domain.Product.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.Product;

public interface IProductWebClient
{
    Task<ProductModel> HandleAsync(ProductGetByHandleQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ProductModel>> HandleAsync(ProductGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ProductPricePointModel>> HandleAsync(ProductGetAllPricePointsQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryProductWebClient : IProductWebClient
{
    private readonly ChargifyStore store;

    public InMemoryProductWebClient(ChargifyStore store) => this.store = store;

    public Task<ProductModel> HandleAsync(ProductGetByHandleQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.Products, p => p.Handle == query.Handle, "Product " + query.Handle)));

    public Task<PagedResult<ProductModel>> HandleAsync(ProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => ChargifyStore.Page(store.Products.Where(p =>
            p.ProductFamilyId == query.ProductFamilyId && (query.IncludeArchived || !p.Archived)), query.PageParameters)));

    /// <summary>
    /// IncludeCurrencyPrices is ignored in this stub: price points come back with whatever currency
    /// prices are stored, whereas Chargify adds currency prices only when they are asked for.
    /// </summary>
    public Task<PagedResult<ProductPricePointModel>> HandleAsync(ProductGetAllPricePointsQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => ChargifyStore.Page(store.ProductPricePoints.Where(p => p.ProductId == query.Id), query.PageParameters)));
}

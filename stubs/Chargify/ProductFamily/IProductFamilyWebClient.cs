// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.ProductFamily.Models;
using Bratalor.Chargify.Domain.ProductFamily.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.ProductFamily;

public interface IProductFamilyWebClient
{
    Task<ProductFamilyModel> HandleAsync(ProductFamilyGetByHandleQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ProductFamilyModel>> HandleAsync(ProductFamilyGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryProductFamilyWebClient : IProductFamilyWebClient
{
    private readonly ChargifyStore store;

    public InMemoryProductFamilyWebClient(ChargifyStore store) => this.store = store;

    public Task<ProductFamilyModel> HandleAsync(ProductFamilyGetByHandleQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.ProductFamilies, f => f.Handle == query.Handle, "Product family " + query.Handle)));

    public Task<PagedResult<ProductFamilyModel>> HandleAsync(ProductFamilyGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => ChargifyStore.Page(store.ProductFamilies, query.PageParameters)));
}

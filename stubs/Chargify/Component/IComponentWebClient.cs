// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Component.Models;
using Bratalor.Chargify.Domain.Component.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.Component;

public interface IComponentWebClient
{
    Task<ComponentModel> HandleAsync(ComponentGetByHandleQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ComponentModel>> HandleAsync(ComponentGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ComponentPricePointModel>> HandleAsync(ComponentGetAllPricePointsQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryComponentWebClient : IComponentWebClient
{
    private readonly ChargifyStore store;

    public InMemoryComponentWebClient(ChargifyStore store) => this.store = store;

    public Task<ComponentModel> HandleAsync(ComponentGetByHandleQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.Components, c => c.Handle == query.Handle, "Component " + query.Handle)));

    public Task<PagedResult<ComponentModel>> HandleAsync(ComponentGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => ChargifyStore.Page(store.Components.Where(c =>
            c.ProductFamilyId == query.ComponentFamilyId && (query.IncludeArchived || !c.Archived)), query.PageParameters)));

    public Task<PagedResult<ComponentPricePointModel>> HandleAsync(ComponentGetAllPricePointsQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() =>
        {
            var id = query.Id != 0 ? query.Id : store.Find(store.Components, c => c.Handle == query.Handle, "Component " + query.Handle).Id;
            return ChargifyStore.Page(store.ComponentPricePoints.Where(p => p.ComponentId == id), query.PageParameters);
        }));
}

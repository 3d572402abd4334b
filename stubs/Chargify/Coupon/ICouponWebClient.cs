// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Coupon.Models;
using Bratalor.Chargify.Domain.Coupon.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Chargify.Domain.Coupon;

public interface ICouponWebClient
{
    Task<CouponModel> HandleAsync(CouponGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CouponModel>> HandleAsync(CouponGetAllQuery query, CancellationToken cancellationToken = default);
}

public class InMemoryCouponWebClient : ICouponWebClient
{
    private readonly ChargifyStore store;

    public InMemoryCouponWebClient(ChargifyStore store) => this.store = store;

    public Task<CouponModel> HandleAsync(CouponGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => store.Find(store.Coupons, c => c.Id == query.Id && c.ProductFamilyId == query.ProductFamilyId, "Coupon " + query.Id)));

    public Task<PagedResult<CouponModel>> HandleAsync(CouponGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Read(() => ChargifyStore.Page(store.Coupons.Where(c => c.ProductFamilyId == query.ProductFamilyId
            && (query.Ids == null || query.Ids.Contains(c.Id))
            && (query.Codes == null || !query.Codes.Any() || query.Codes.Contains(c.Code, StringComparer.OrdinalIgnoreCase))), query.PageParameters)));
}

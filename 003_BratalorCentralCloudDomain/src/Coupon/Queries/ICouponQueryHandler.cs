/*
 * Coupon read contract: fetch one coupon by id, or fetch a page of coupons wrapped in PagedResult,
 * each with an optional cancellation token.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Coupon.Models;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.Coupon.Queries
{
    public interface ICouponQueryHandler
    {
        Task<CouponModel> HandleAsync(
            CouponGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<CouponModel>> HandleAsync(
            CouponGetAllQuery query,
            CancellationToken cancellationToken = default);
    }
}

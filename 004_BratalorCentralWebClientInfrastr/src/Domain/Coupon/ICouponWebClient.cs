/*
 * Declares a single paged read of coupons, returning PagedResult of CouponModel when given a
 * CouponGetAllQuery. Callers must ask for later pages themselves to see every coupon.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Coupon.Models;
using Bratalor.Central.Cloud.Domain.Coupon.Queries;

namespace Bratalor.Central.WebClient.Domain.Coupon
{
    /// <summary>
    /// What CouponWebClient answers over HTTP.
    /// </summary>
    public interface ICouponWebClient
    {
        Task<PagedResult<CouponModel>> HandleAsync(CouponGetAllQuery query, CancellationToken cancellationToken = default);
    }
}

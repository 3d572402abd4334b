/*
 * Sends the Coupon list query to the central service, turning comma-separated id and code strings
 * into arrays before posting, and returns the deserialized coupons with their status and headers.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Coupon.Models;
using Bratalor.Central.Cloud.Domain.Coupon.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.Coupon
{
    /// <summary>
    /// The HTTP calls of CouponWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CouponsClient : CentralApiClient
    {
        /// <summary>
        /// The base keeps this HttpClient; because the route is relative, it needs a BaseAddress.
        /// </summary>
        public CouponsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Split turns ids "a,b" into ["a","b"] and leaves null as null, while an empty string
        /// becomes [""]. The paging values are nested under PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<CouponModel>>> GetAllAsync(bool? paged, string ids, string codes, string productFamilyId, string productFamilyHandle, bool? archived, bool? expired, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<CouponModel>>("central/Coupon/CouponGetAllQuery", new { Paged = paged, Ids = Split(ids), Codes = Split(codes), ProductFamilyId = productFamilyId, ProductFamilyHandle = productFamilyHandle, Archived = archived, Expired = expired, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);
    }
}

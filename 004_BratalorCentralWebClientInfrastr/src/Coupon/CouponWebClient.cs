/*
 * Fetches one page of coupons through a CouponsClient and wraps it in a PagedResult. Id and code
 * lists are flattened to comma-separated strings, and the query's filters and page size go through
 * as optional arguments. The next-page token comes back in a response header. A caller pages by
 * feeding each returned ContinuationToken into the next query's PageParameters.ContinuationToken.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Coupon.Models;
using Bratalor.Central.Cloud.Domain.Coupon.Queries;
using Bratalor.Central.WebClient.Domain.Coupon;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.Coupon
{
    public class CouponWebClient : BaseWebClient, ICouponWebClient
    {
        private CouponsClient autoWebClient;
        public CouponWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new CouponsClient(httpClient);
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<PagedResult<CouponModel>> HandleAsync(CouponGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                CouponsClient client = this.autoWebClient;
                // Despite its name, this holds the incoming continuation token, which is passed to
                // the client as the page position. A null query or null PageParameters sends null.
                string name = query?.PageParameters?.ContinuationToken;
                SwaggerResponse<ICollection<CouponModel>> results = await client.GetAllAsync(query?.Paged, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Ids),
                                                                                               ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Codes), query?.ProductFamilyId,
                                                                                               query?.ProductFamilyHandle, query?.Archived, query?.Expired, query?.PageParameters?.MaxItemCount,
                                                                                               name,
                                                                                               cancellationToken).ConfigureAwait(false);

                // The "continuation-token" header supplies the token for the next request. Only
                // the items and that token are kept from the response.
                return new PagedResult<CouponModel>() { Items = results.Result, ContinuationToken = HttpHeaderReader.GetValue(results.Headers, "continuation-token") };
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }
    }
}

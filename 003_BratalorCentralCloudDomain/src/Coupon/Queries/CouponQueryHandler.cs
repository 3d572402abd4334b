/*
 * Answers coupon queries by calling the Chargify coupon web client and mapping the results through
 * CouponMapper. A by-id query parses the string ids to long and maps one coupon. A list query
 * first resolves a product family handle to an id through a cached lookup. It then either returns
 * one page with its continuation token or, when Paged is false, walks every page in requests of
 * 100 items. Archived and Expired filters are applied in memory afterwards, and the caller's query
 * object is modified along the way.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Coupon.Models;
using Bratalor.Chargify.Domain.Coupon;
using Bratalor.Chargify.Domain.ProductFamily;
using Bratalor.Chargify.Domain.ProductFamily.Queries;

namespace Bratalor.Central.Cloud.Domain.Coupon.Queries;

public class CouponQueryHandler : ICouponQueryHandler
{
    private readonly ICouponWebClient couponWebClient;
    private readonly CouponMapper couponMapper;
    private readonly IProductFamilyWebClient productFamilyWebClient;
    private readonly ICache cache;

    public CouponQueryHandler(ICouponWebClient couponWebClient, CouponMapper couponMapper, IProductFamilyWebClient productFamilyWebClient,
        ICache cache)
    {
        this.couponWebClient = couponWebClient;
        this.couponMapper = couponMapper;
        this.productFamilyWebClient = productFamilyWebClient;
        this.cache = cache;
    }
    
    public async Task<CouponModel> HandleAsync(CouponGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // Only Id is checked here. Both ProductFamilyId and Id go through long.Parse, so a null or
        // non-numeric value throws before any web call.
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        var chargifyModel = await couponWebClient.HandleAsync(new Chargify.Domain.Coupon.Queries.CouponGetByIdQuery
        {
            ProductFamilyId = long.Parse(query.ProductFamilyId),
            Id = long.Parse(query.Id)
        }, cancellationToken).ConfigureAwait(false);

        return couponMapper.Map(chargifyModel);
    }

    public async Task<PagedResult<CouponModel>> HandleAsync(CouponGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Together the two checks demand exactly one of ProductFamilyId and ProductFamilyHandle,
        // and both throw the same message.
        if (string.IsNullOrEmpty(query.ProductFamilyId) && string.IsNullOrEmpty(query.ProductFamilyHandle))
        {
            throw new System.InvalidOperationException("ProductFamilyId or ProductFamilyHandle is required but not both");
        }

        if (!string.IsNullOrEmpty(query.ProductFamilyId) && !string.IsNullOrEmpty(query.ProductFamilyHandle))
        {
            throw new System.InvalidOperationException("ProductFamilyId or ProductFamilyHandle is required but not both");
        }
        
        PagedResult<CouponModel> result;

        if (!string.IsNullOrEmpty(query.ProductFamilyHandle ))
        {
            // The handle lookup is cached under a key built from the handle, so repeated list
            // calls for the same family reuse the result. The resolved id is written back into the
            // query, where the later long.Parse reads it.
            var productFamily = await cache.GetOrAddAsync($"productfamilies?productfamilyhandle={query.ProductFamilyHandle}",
                () =>
                    productFamilyWebClient.HandleAsync(
                        new ProductFamilyGetByHandleQuery() {Handle = query.ProductFamilyHandle}, cancellationToken)).ConfigureAwait(false);
            
            query.ProductFamilyId = productFamily.Id.ToString();
        }
        
        if (query.Paged)
        {
            // Ids are parsed to longs, and a null or empty list means no id filter. The caller's
            // PageParameters and the returned ContinuationToken pass through unchanged.
            var chargifyResult = await couponWebClient.HandleAsync(new Chargify.Domain.Coupon.Queries.CouponGetAllQuery
            {
                Codes = query.Codes,
                Ids = query.Ids == null || !query.Ids.Any()
                    ? null
                    : query.Ids.Select(long.Parse).ToList(),
                CurrencyPrices = false,
                ProductFamilyId = long.Parse(query.ProductFamilyId),
                PageParameters = query.PageParameters
            }, cancellationToken).ConfigureAwait(false);

            var items = couponMapper.MapAll(chargifyResult.Items);

            result = new PagedResult<CouponModel>
            {
                Items = items,
                ContinuationToken = chargifyResult.ContinuationToken
            };
        }
        else
        {
            // This branch returns every fetched item with no continuation token; a null list
            // becomes an empty one.
            var coupons = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
            
            result = new PagedResult<CouponModel>
            {
                ContinuationToken = null,
                Items = coupons ?? new List<CouponModel>()
            };
        }

        // Filtering happens after fetching. With Paged true, a page can shrink or come back empty
        // while its continuation token still points further.
        if (result.Items is not null && result.Items.Any())
        {
            if (query.Archived.HasValue)
            {
                result.Items = result.Items.Where(x => x.Archived == query.Archived.Value).ToList();
            }
            if (query.Expired.HasValue)
            {
                result.Items = result.Items.Where(x => x.Expired == query.Expired.Value).ToList();
            }
        }

        return result;
    }

    private async Task<IEnumerable<CouponModel>> GetAllAsync(CouponGetAllQuery query, CancellationToken cancellationToken)
    {
        // Sets Paged and replaces PageParameters on the caller's query object, so the caller sees
        // those changes after the call.
        query.Paged = true;
        
        var all = new List<CouponModel>();
        
        query.PageParameters = new PageParametersModel
        {
            ContinuationToken = null,
            MaxItemCount = 100
        };

        // Loops until the web client returns a null continuation token, feeding each returned
        // token into the next request. Pages with no items still advance the loop.
        while (true)
        {
            var chargifyResult = await couponWebClient.HandleAsync(new Chargify.Domain.Coupon.Queries.CouponGetAllQuery
            {
                Codes = query.Codes,
                Ids = query.Ids == null || !query.Ids.Any()
                    ? null
                    : query.Ids.Select(long.Parse).ToList(),
                CurrencyPrices = false,
                ProductFamilyId = long.Parse(query.ProductFamilyId),
                PageParameters = query.PageParameters
            }, cancellationToken).ConfigureAwait(false);

            if (chargifyResult.Items is not null && chargifyResult.Items.Any())
            {
                all.AddRange(couponMapper.MapAll(chargifyResult.Items));
            }

            if (chargifyResult.ContinuationToken is null)
            {
                break;
            }
            
            query.PageParameters.ContinuationToken = chargifyResult.ContinuationToken;
        }
        
        return all;
    }
}

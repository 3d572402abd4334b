/*
 * Answers promotion queries by reading from the promotion reader and adding calculated properties.
 * For the detail queries it also loads the linked coupons through the coupon query handler. The
 * cached detail query wraps the uncached one, which reuses the by-id handler, so validation and
 * property calculation happen in one place. An unpaged list request becomes a loop over pages of
 * 100 that collects every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Coupon.Queries;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Promotion.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.Promotion.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.Promotion.Queries
{
    public class PromotionQueryHandler : IPromotionQueryHandler
    {
        private readonly IPromotionReader promotionReader;
        private readonly ICouponQueryHandler couponQueryHandler;
        private readonly ICache cache;


        public PromotionQueryHandler(IPromotionReader promotionReader, ICouponQueryHandler couponQueryHandler,
            ICache cache)
        {
            this.promotionReader = promotionReader;
            this.couponQueryHandler = couponQueryHandler;
            this.cache = cache;
        }

        /// <summary>
        /// Rejects a missing Id before reading, then adds calculated properties with a null
        /// reference time.
        /// </summary>
        public async Task<PromotionModel> HandleAsync(PromotionGetByIdQuery query,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var result = await promotionReader.HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);

            PromotionPropertyCalculator.AddProperties(result, null);

            return result;
        }

        public async Task<PagedResult<PromotionModel>> HandleAsync(PromotionGetAllQuery query,
            CancellationToken cancellationToken = default)
        {
            // Fixes one reference time for the whole call, so every item's calculated properties
            // use the same instant. A value the caller supplies is kept.
            query.UtcNow ??= DateTime.UtcNow;

            // An unpaged request gets a single result with a null continuation token, and an empty
            // list rather than null when nothing is found.
            var result = query.Paged
                ? await promotionReader.HandleAsync(query, cancellationToken).ConfigureAwait(false)
                : new PagedResult<PromotionModel> { ContinuationToken = null, Items = await GetAllAsync(query, cancellationToken).ConfigureAwait(false) ?? new List<PromotionModel>() };

            if (result.Items != null && result.Items.Any())
            {
                foreach (var promotionModel in result.Items)
                {
                    PromotionPropertyCalculator.AddProperties(promotionModel, query.UtcNow);
                }
            }

            return result;
        }

        public async Task<PromotionWithDetailsModel> HandleAsync(PromotionGetByIdWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var result = new PromotionWithDetailsModel
            {
                Promotion = await HandleAsync(new PromotionGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false)
            };
            
            // If CouponIds is null or empty, the coupon lookup is skipped and Coupons stays null.
            if (result.Promotion.CouponIds != null && result.Promotion.CouponIds.Any())
            {
                // Loads all the listed coupons in one unpaged call, filtered by the promotion's
                // product family id.
                var couponsResult = await couponQueryHandler.HandleAsync(new CouponGetAllQuery
                {
                    Paged = false,
                    Ids = result.Promotion.CouponIds,
                    ProductFamilyId = result.Promotion.ProductFamilyId
                }, cancellationToken).ConfigureAwait(false);
                
                var couponIds = couponsResult?.Items == null ? new List<string>() : couponsResult.Items.Select(c => c.Id).ToList();
                
                // Every listed id must come back from the lookup. For example, ids [a, b] with
                // only a returned throws ObjectNotFoundException for b.
                foreach (var couponId in result.Promotion.CouponIds)
                {
                    if (!couponIds.Contains(couponId))
                    {
                        throw new ObjectNotFoundException($"Coupon {couponId} not found");
                    }
                }
                
                result.Coupons = couponsResult.Items;
            }

            return result;
        }

        public async Task<PromotionWithDetailsModel> HandleAsync(PromotionGetByIdWithDetailsFromCacheQuery query,
            CancellationToken cancellationToken = default)
        {
            // On a cache miss the uncached detail handler runs, and its result is kept under
            // promotions/{id}/withdetails for later calls with the same id.
            var promotion = await cache.GetOrAddAsync($"promotions/{query.Id}/withdetails",
                () => HandleAsync(new PromotionGetByIdWithDetailsQuery { Id = query.Id }, cancellationToken))
                .ConfigureAwait(false);

            return promotion;
        }

        private async Task<IEnumerable<PromotionModel>> GetAllAsync(PromotionGetAllQuery query,
            CancellationToken cancellationToken)
        {
            // Changes the caller's query: Paged becomes true and PageParameters is replaced with
            // pages of at most 100 items, and both stay that way after return.
            query.Paged = true;
            var results = new List<PromotionModel>();

            query.PageParameters = new PageParametersModel { ContinuationToken = null, MaxItemCount = 100 };

            while (true)
            {
                // A fresh query carries only the filters and the shared PageParameters object, so
                // the token update below moves the next read to the following page.
                var result = await promotionReader
                    .HandleAsync(new PromotionGetAllQuery
                    {
                        Archived = query.Archived,
                        Active = query.Active,
                        Name = query.Name,
                        PageParameters = query.PageParameters
                    }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    results.AddRange(result.Items);
                }

                // A null token from the reader ends the loop. Any other token is copied into the
                // shared parameters for the next read.
                if (result.ContinuationToken == null)
                {
                    break;
                }

                query.PageParameters.ContinuationToken = result.ContinuationToken;
            }

            return results;
        }
    }
}

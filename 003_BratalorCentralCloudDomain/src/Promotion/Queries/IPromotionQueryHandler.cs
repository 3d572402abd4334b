/*
 * Declares every promotion query as a HandleAsync overload picked by query type. Plain by-id and
 * get-all return PromotionModel, while both detail variants return PromotionWithDetailsModel.
 */
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Promotion.Queries
{
    public interface IPromotionQueryHandler
    {
        Task<PromotionModel> HandleAsync(PromotionGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PromotionWithDetailsModel> HandleAsync(PromotionGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Shares its result type with the overload above; only the distinct query type separates
        /// the two calls.
        /// </summary>
        Task<PromotionWithDetailsModel> HandleAsync(PromotionGetByIdWithDetailsFromCacheQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<PromotionModel>> HandleAsync(PromotionGetAllQuery query, CancellationToken cancellationToken = default);
    }
}

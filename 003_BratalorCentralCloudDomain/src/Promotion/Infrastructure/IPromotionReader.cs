/*
 * Declares the promotion read side: one PromotionModel by id, or a PagedResult page of promotions
 * for a get-all query.
 */
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using Bratalor.Central.Cloud.Domain.Promotion.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Promotion.Infrastructure
{
    public interface IPromotionReader
    {
        Task<PromotionModel> HandleAsync(PromotionGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<PromotionModel>> HandleAsync(PromotionGetAllQuery query, CancellationToken cancellationToken = default);
    }
}

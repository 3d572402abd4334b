/*
 * Declares every referral bonus query as a HandleAsync overload chosen by query type. It covers
 * single and paged lookups with or without details, a count, a total amount and a subscription
 * summary.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Queries
{
    public interface IReferralBonusQueryHandler
    {
        Task<ReferralBonusModel> HandleAsync(ReferralBonusGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ReferralBonusModel>> HandleAsync(ReferralBonusGetAllQuery query, CancellationToken cancellationToken = default);
        Task<ReferralBonusWithDetailsModel> HandleAsync(ReferralBonusGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ReferralBonusWithDetailsModel>> HandleAsync(ReferralBonusGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// These two reuse the reader's query types but return IntResultModel and
        /// DecimalResultModel, without the continuation token the reader's results carry.
        /// </summary>
        Task<IntResultModel> HandleAsync(ReferralBonusGetCountQuery query, CancellationToken cancellationToken = default);
        Task<DecimalResultModel> HandleAsync(ReferralBonusGetTotalBonusAmountQuery query, CancellationToken cancellationToken = default);
        Task<ReferralBonusSubscriptionSummaryModel> HandleAsync(ReferralBonusGetSubscriptionSummaryQuery query, CancellationToken cancellationToken = default);
    }
}

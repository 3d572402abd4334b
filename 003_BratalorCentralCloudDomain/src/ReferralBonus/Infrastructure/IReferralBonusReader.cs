/*
 * Declares the referral bonus read side: single and paged lookups, plus count and total amount
 * aggregates.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Infrastructure
{
    public interface IReferralBonusReader
    {
        Task<ReferralBonusModel> HandleAsync(ReferralBonusGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ReferralBonusModel>> HandleAsync(ReferralBonusGetAllQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Count and amount results carry a continuation token, unlike the IntResultModel and
        /// DecimalResultModel the query handler returns for the same query types.
        /// </summary>
        Task<IntWithContinuationTokenResultModel> HandleAsync(ReferralBonusGetCountQuery query, CancellationToken cancellationToken = default);
        Task<DecimalWithContinuationTokenResultModel> HandleAsync(ReferralBonusGetTotalBonusAmountQuery query, CancellationToken cancellationToken = default);
    }
}

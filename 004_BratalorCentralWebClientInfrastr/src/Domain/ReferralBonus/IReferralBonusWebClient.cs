/*
 * Declares read-only referral bonus access: one by id or a paged set, each in plain or detailed
 * form, plus a subscription summary. All are HandleAsync overloads told apart by query type, and
 * no command is declared.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.ReferralBonus
{
    /// <summary>
    /// What ReferralBonusWebClient answers over HTTP.
    /// </summary>
    public interface IReferralBonusWebClient
    {
        Task<ReferralBonusModel> HandleAsync(ReferralBonusGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ReferralBonusModel>> HandleAsync(ReferralBonusGetAllQuery query, CancellationToken cancellationToken = default);

        Task<ReferralBonusWithDetailsModel> HandleAsync(ReferralBonusGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ReferralBonusWithDetailsModel>> HandleAsync(ReferralBonusGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The summary query returns a model of its own type, not a list or page of bonuses.
        /// </summary>
        Task<ReferralBonusSubscriptionSummaryModel> HandleAsync(ReferralBonusGetSubscriptionSummaryQuery query, CancellationToken cancellationToken = default);
    }
}

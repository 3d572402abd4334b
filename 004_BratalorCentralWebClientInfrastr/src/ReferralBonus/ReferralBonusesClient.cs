/*
 * Offers read-only typed calls for the central host's referral bonus routes: single bonuses,
 * filtered lists and a per-subscription summary. No method sends a command. Each call is a POST
 * through the inherited PostAsync, sharing the HttpClient given to the constructor.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.ReferralBonus
{
    /// <summary>
    /// The HTTP calls of ReferralBonusWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class ReferralBonusesClient : CentralApiClient
    {
        /// <summary>
        /// The HttpClient goes straight to the base class.
        /// </summary>
        public ReferralBonusesClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The id is sent as the only property, without a check here.
        /// </summary>
        public Task<SwaggerResponse<ReferralBonusModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ReferralBonusModel>("central/ReferralBonus/ReferralBonusGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Callers hand in customerIdsOrReferralCustomerIds as one string, which is passed through
        /// the inherited Split. The other filters go as given, with the paging values under
        /// PageParameters.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ReferralBonusModel>>> GetAllAsync(string bonusSubscriptionId, DateTime? createdBefore, DateTime? createdOnOrAfter, string customerIdsOrReferralCustomerIds, bool? paged, string searchText, string type, string customerId, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ReferralBonusModel>>("central/ReferralBonus/ReferralBonusGetAllQuery", new { BonusSubscriptionId = bonusSubscriptionId, CreatedBefore = createdBefore, CreatedOnOrAfter = createdOnOrAfter, CustomerIdsOrReferralCustomerIds = Split(customerIdsOrReferralCustomerIds), Paged = paged, SearchText = searchText, Type = type, CustomerId = customerId, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Same body as GetByIdAsync, posted to the with-details route.
        /// </summary>
        public Task<SwaggerResponse<ReferralBonusWithDetailsModel>> GetByIdWithDetailsAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ReferralBonusWithDetailsModel>("central/ReferralBonus/ReferralBonusGetByIdWithDetailsQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Same filters and Split handling as GetAllAsync, but the whole object is wrapped under a
        /// Query property.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ReferralBonusWithDetailsModel>>> GetAllWithDetailsAsync(string bonusSubscriptionId, DateTime? createdBefore, DateTime? createdOnOrAfter, string customerIdsOrReferralCustomerIds, bool? paged, string searchText, string type, string customerId, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ReferralBonusWithDetailsModel>>("central/ReferralBonus/ReferralBonusGetAllWithDetailsQuery", new { Query = new { BonusSubscriptionId = bonusSubscriptionId, CreatedBefore = createdBefore, CreatedOnOrAfter = createdOnOrAfter, CustomerIdsOrReferralCustomerIds = Split(customerIdsOrReferralCustomerIds), Paged = paged, SearchText = searchText, Type = type, CustomerId = customerId, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } } }, cancellationToken);

        /// <summary>
        /// Takes only bonusSubscriptionId and returns a summary model rather than bonuses.
        /// </summary>
        public Task<SwaggerResponse<ReferralBonusSubscriptionSummaryModel>> GetSubscriptionSummaryAsync(string bonusSubscriptionId, CancellationToken cancellationToken = default) =>
            PostAsync<ReferralBonusSubscriptionSummaryModel>("central/ReferralBonus/ReferralBonusGetSubscriptionSummaryQuery", new { BonusSubscriptionId = bonusSubscriptionId }, cancellationToken);
    }
}

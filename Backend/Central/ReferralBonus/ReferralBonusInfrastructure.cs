/*
 * Saves referral bonuses and answers four queries from CentralStore: get-by-id, a paged list with
 * the newest first, a count and a bonus total. The list, the count and the total share the Matches
 * filter. The count and the total apply it to the models returned by CentralPage.Models, not to a
 * paged result.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonus.Aggregate;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Backend.Central.ReferralBonus;

public class ReferralBonusRepository : AggregateRepository<ReferralBonusIdentifier, ReferralBonusAggregate, ReferralBonusModel>, IReferralBonusRepository
{
    public ReferralBonusRepository(CentralStore store)
        : base(store)
    {
    }
}

public class ReferralBonusReader : IReferralBonusReader
{
    private readonly CentralStore store;

    public ReferralBonusReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ReferralBonusModel> HandleAsync(ReferralBonusGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ReferralBonusModel>(store, query));

    /// <summary>
    /// Ordered by AggregateInfo.CreatedDate descending, so the most recently created bonus comes
    /// first.
    /// </summary>
    public Task<PagedResult<ReferralBonusModel>> HandleAsync(ReferralBonusGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<ReferralBonusModel>(store, query, m => Matches(query, m),
            ms => ms.OrderByDescending(m => m.AggregateInfo.CreatedDate), Own));

    // SearchText is the query handler's: it turns it into CustomerIdsOrReferralCustomerIds, and the reader filters by id only.
    private static readonly string[] Own = { "BonusSubscriptionId", "CustomerIdsOrReferralCustomerIds", "SearchText" };

    /// <summary>
    /// Counts the models that match query.Query. A null inner query becomes a default one, with
    /// every field null, so all bonuses are counted.
    /// </summary>
    public Task<IntWithContinuationTokenResultModel> HandleAsync(ReferralBonusGetCountQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(new IntWithContinuationTokenResultModel { Value = All(query.Query).Count() });

    /// <summary>
    /// A null Bonus adds 0 through the ?? fallback, so amounts of 10, a missing bonus and 5 total
    /// 15.
    /// </summary>
    public Task<DecimalWithContinuationTokenResultModel> HandleAsync(ReferralBonusGetTotalBonusAmountQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(new DecimalWithContinuationTokenResultModel { Value = All(query.Query).Sum(m => m.Bonus?.Amount ?? 0) });

    /// <summary>
    /// A missing query is replaced by a default one both for the models call and for the filter, so
    /// null is handled the same way in each.
    /// </summary>
    private IEnumerable<ReferralBonusModel> All(ReferralBonusGetAllQuery query) =>
        CentralPage.Models<ReferralBonusModel>(store, query ?? new ReferralBonusGetAllQuery(), Own).Where(m => Matches(query ?? new ReferralBonusGetAllQuery(), m));

    /// <summary>
    /// Each condition applies only when its field is set. A non-null but empty id list matches
    /// nothing, because Contains is false for every id. A list holding an id matches a bonus whose
    /// CustomerId or Referral.CustomerId is that id.
    /// </summary>
    private static bool Matches(ReferralBonusGetAllQuery query, ReferralBonusModel m) =>
        (query.BonusSubscriptionId == null || m.Bonus?.SubscriptionId == query.BonusSubscriptionId)
        && (query.CustomerIdsOrReferralCustomerIds == null || query.CustomerIdsOrReferralCustomerIds.Contains(m.CustomerId) || query.CustomerIdsOrReferralCustomerIds.Contains(m.Referral?.CustomerId));
}

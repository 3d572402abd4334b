/*
 * Saves promotions through the generic repository and answers their queries from CentralStore. The
 * get-all handler adds an active filter, worked out in this class from the archive flag and the
 * start and end dates.
 */
using Bratalor.Central.Cloud.Domain.Promotion.Aggregate;
using Bratalor.Central.Cloud.Domain.Promotion.Commands;
using Bratalor.Central.Cloud.Domain.Promotion.Infrastructure;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using Bratalor.Central.Cloud.Domain.Promotion.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.Promotion;

public class PromotionRepository : AggregateRepository<PromotionIdentifier, PromotionAggregate, PromotionModel>, IPromotionRepository
{
    public PromotionRepository(CentralStore store)
        : base(store)
    {
    }
}

public class PromotionReader : IPromotionReader
{
    private readonly CentralStore store;

    public PromotionReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<PromotionModel> HandleAsync(PromotionGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<PromotionModel>(store, query));

    /// <summary>
    /// With Active null, every promotion passes. Otherwise a promotion is kept when its computed
    /// activity equals the requested value, so Active false lists archived, not-yet-started and
    /// ended promotions. The instant is query.UtcNow or, when that is null, the clock read inside
    /// the predicate for each model. The start is inclusive and the end exclusive: a promotion
    /// ending at 12:00 is inactive at exactly 12:00. Active and UtcNow are passed as own, next to
    /// the predicate that applies them.
    /// </summary>
    public Task<PagedResult<PromotionModel>> HandleAsync(PromotionGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<PromotionModel>(store, query,
            m => query.Active == null || IsActive(m, query.UtcNow ?? DateTime.UtcNow) == query.Active, own: new[] { "Active", "UtcNow" }));

    /// <summary>Active: not archived and within its start and end dates (either may be open).</summary>
    private static bool IsActive(PromotionModel model, DateTime utcNow) =>
        !model.Archived && (model.StartDate == null || model.StartDate <= utcNow) && (model.EndDate == null || model.EndDate > utcNow);
}

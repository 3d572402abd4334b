/*
 * Reads and stores the per-account scan counts of one month within a program in
 * SessionCounterStore, under Programs/{programId}/Months/{monthId}/. Single reads rebuild the
 * three-part identifier. List reads filter the collection by that prefix and an optional id set,
 * then page the result in the collection's own order, without sorting.
 */
using Backend.Host;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Aggregate;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Infrastructure;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Models;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.SessionCounter.MonthlyAccountScanCount;

/// <summary>The accounts' counts of one month within a program.</summary>
public class MonthlyAccountScanCountReader : IMonthlyAccountScanCountReader
{
    private readonly SessionCounterStore store;

    public MonthlyAccountScanCountReader(SessionCounterStore store)
    {
        this.store = store;
    }

    public Task<MonthlyAccountScanCountModel> HandleAsync(MonthlyAccountScanCountGetByIdQuery query) =>
        Task.FromResult(QueryFilter.GetById<MonthlyAccountScanCountModel>(store, new MonthlyAccountScanCountIdentifier(query.ProgramId, query.MonthId, query.Id)));

    /// <summary>
    /// A null Ids list lets every account of the month through. A non-null list, even an empty one,
    /// keeps only the listed ids, so an empty list yields an empty page. The trailing slash stops
    /// month 1 from matching month 10.
    /// </summary>
    public Task<PagedResult<MonthlyAccountScanCountModel>> HandleAsync(MonthlyAccountScanCountGetAllQuery query) =>
        Task.FromResult(Pages.Page<MonthlyAccountScanCountModel>(store.Collection("MonthlyAccountScanCounts")
            .Where(d => d.Path.StartsWith($"Programs/{query.ProgramId}/Months/{query.MonthId}/") && (query.Ids == null || query.Ids.Contains(d.Id))),
            query.PageParameters));
}

public class MonthlyAccountScanCountRepository : AggregateRepository<MonthlyAccountScanCountIdentifier, MonthlyAccountScanCountAggregate, MonthlyAccountScanCountModel>, IMonthlyAccountScanCountRepository
{
    public MonthlyAccountScanCountRepository(SessionCounterStore store)
        : base(store)
    {
    }
}

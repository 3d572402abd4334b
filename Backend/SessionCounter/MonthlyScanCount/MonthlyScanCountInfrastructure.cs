/*
 * Reads and stores a program's monthly scan counts in SessionCounterStore, under
 * Programs/{programId}/. The reader rebuilds the two-part identifier for single lookups, lists
 * newest month first through Pages, and hands out the next month id from an IdSequence key scoped
 * to the program. The repository relies on AggregateRepository for persistence.
 */
using Backend.Host;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Aggregate;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Infrastructure;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.SessionCounter.MonthlyScanCount;

/// <summary>A program's monthly counts, newest month first.</summary>
public class MonthlyScanCountReader : IMonthlyScanCountReader
{
    private readonly SessionCounterStore store;
    private readonly IdSequence ids;

    public MonthlyScanCountReader(SessionCounterStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    public Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountGetByIdQuery query) =>
        Task.FromResult(QueryFilter.GetById<MonthlyScanCountModel>(store, new MonthlyScanCountIdentifier(query.ProgramId, query.Id)));

    /// <summary>
    /// With MaxItemCount 1 and no continuation token, the offset is 0 and the page holds only the
    /// highest-numbered month.
    /// </summary>
    public Task<PagedResult<MonthlyScanCountModel>> HandleAsync(MonthlyScanCountGetAllQuery query) =>
        Task.FromResult(Pages.Page<MonthlyScanCountModel>(
            Pages.NewestFirst(store, "MonthlyScanCounts", $"Programs/{query.ProgramId}/"), query.PageParameters));

    /// <summary>
    /// Ids are counted per program, so two programs can each hold a month with the same id.
    /// </summary>
    public Task<string> HandleAsync(MonthlyScanCountGetNextIdQuery query) => ids.NextAsync($"Programs/{query.ProgramId}/MonthlyScanCounts");
}

public class MonthlyScanCountRepository : AggregateRepository<MonthlyScanCountIdentifier, MonthlyScanCountAggregate, MonthlyScanCountModel>, IMonthlyScanCountRepository
{
    public MonthlyScanCountRepository(SessionCounterStore store)
        : base(store)
    {
    }
}

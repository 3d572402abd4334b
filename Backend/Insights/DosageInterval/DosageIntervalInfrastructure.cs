/*
 * Implements the dosage interval domain's infrastructure over the shared InsightsStore. New ids
 * come from the IdSequence counter named DosageIntervals, single and paged reads go through
 * QueryFilter.GetById and InsightsReading.Find, and writes go through the generic
 * AggregateRepository base.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Aggregate;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Commands;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.DosageInterval;

public class DosageIntervalIdGenerator : IDosageIntervalIdGenerator
{
    private readonly IdSequence ids;

    public DosageIntervalIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The interpolated string has no placeholders, so every call draws from the single sequence
    /// named DosageIntervals and returns whatever string NextAsync yields.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"DosageIntervals");
}

public class DosageIntervalReader : IDosageIntervalReader
{
    private readonly InsightsStore store;

    public DosageIntervalReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Both overloads compute their result before Task.FromResult wraps it, so an exception from
    /// the helper is thrown by the call itself rather than when the task is awaited.
    /// </summary>
    public Task<DosageIntervalModel> HandleAsync(DosageIntervalGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<DosageIntervalModel>(store, query));

    public Task<PagedResult<DosageIntervalModel>> HandleAsync(DosageIntervalGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<DosageIntervalModel>(store, query));
}

/// <summary>
/// The fourth type argument limits the base to IDosageIntervalRequest requests, and the class only
/// passes the store on.
/// </summary>
public class DosageIntervalRepository : AggregateRepository<DosageIntervalIdentifier, DosageIntervalAggregate, DosageIntervalModel, IDosageIntervalRequest>, IDosageIntervalRepository
{
    public DosageIntervalRepository(InsightsStore store)
        : base(store)
    {
    }
}

/*
 * Implements the dosage type domain's infrastructure over the shared InsightsStore. It draws ids
 * from the DosageTypes sequence, answers get-by-id and paged list queries through the common query
 * helpers, and saves through the generic AggregateRepository base.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.DosageType.Aggregate;
using Bratalor.Insights.Cloud.Domain.DosageType.Commands;
using Bratalor.Insights.Cloud.Domain.DosageType.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DosageType.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.DosageType;

public class DosageTypeIdGenerator : IDosageTypeIdGenerator
{
    private readonly IdSequence ids;

    public DosageTypeIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// There is no placeholder in the string, so every dosage type id comes from the one sequence
    /// named DosageTypes.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"DosageTypes");
}

public class DosageTypeReader : IDosageTypeReader
{
    private readonly InsightsStore store;

    public DosageTypeReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The lookup runs synchronously, so a failure in QueryFilter.GetById is thrown by this call,
    /// not by awaiting its task.
    /// </summary>
    public Task<DosageTypeModel> HandleAsync(DosageTypeGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<DosageTypeModel>(store, query));

    public Task<PagedResult<DosageTypeModel>> HandleAsync(DosageTypeGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<DosageTypeModel>(store, query));
}

/// <summary>
/// The base is restricted to IDosageTypeRequest requests, and the constructor only hands over the
/// store.
/// </summary>
public class DosageTypeRepository : AggregateRepository<DosageTypeIdentifier, DosageTypeAggregate, DosageTypeModel, IDosageTypeRequest>, IDosageTypeRepository
{
    public DosageTypeRepository(InsightsStore store)
        : base(store)
    {
    }
}

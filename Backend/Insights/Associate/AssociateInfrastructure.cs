/*
 * Connects the associate domain to the Insights store. Ids come from a single shared sequence,
 * reads go through the common query helpers, and writes go through the generic aggregate
 * repository. Each class receives its store or sequence through the constructor and keeps no other
 * state.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Associate.Aggregate;
using Bratalor.Insights.Cloud.Domain.Associate.Commands;
using Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Associate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Associate.Models;
using Bratalor.Insights.Cloud.Domain.Associate.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Associate;

public class AssociateIdGenerator : IAssociateIdGenerator
{
    private readonly IdSequence ids;

    public AssociateIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// Every associate draws from the one sequence named Associates, so ids are unique across all
    /// accounts rather than within each account. The interpolated string has no placeholders and is
    /// just that name.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Associates");
}

public class AssociateReader : IAssociateReader
{
    private readonly InsightsStore store;

    public AssociateReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Looks the associate up by the query's identifier. The work is synchronous and the result is
    /// wrapped in a completed task.
    /// </summary>
    public Task<AssociateModel> HandleAsync(AssociateGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AssociateModel>(store, query));

    /// <summary>
    /// No extra filter is passed. A paged query therefore goes through the store's own filtered
    /// query, and a query with Paged set to false gets every match at once.
    /// </summary>
    public Task<PagedResult<AssociateModel>> HandleAsync(AssociateGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AssociateModel>(store, query));
}

/// <summary>
/// All storage work comes from the generic base. This type only fixes the identifier, aggregate,
/// model and request types.
/// </summary>
public class AssociateRepository : AggregateRepository<AssociateIdentifier, AssociateAggregate, AssociateModel, IAssociateRequest>, IAssociateRepository
{
    public AssociateRepository(InsightsStore store)
        : base(store)
    {
    }
}

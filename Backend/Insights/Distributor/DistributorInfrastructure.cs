/*
 * Distributor id generation, reading and persistence over the shared store. The id generator reads
 * the configured seed ids once and hands them with each request to IdSequence, the reader adds a
 * LegacyId filter to the list query, and the repository binds the distributor types, including the
 * request type, to its generic base.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Aggregate;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Distributor;

/// <summary>Ids in sequence, passing over those that the setup run gives the distributors (Insights:Distributors).</summary>
public class DistributorIdGenerator : IDistributorIdGenerator
{
    /// <summary>
    /// Shared sequence service that actually produces the ids.
    /// </summary>
    private readonly IdSequence ids;
    /// <summary>
    /// Built once per instance from configuration and reused for every GetNextIdAsync call.
    /// </summary>
    private readonly HashSet<string> seeded;

    public DistributorIdGenerator(IdSequence ids, IConfiguration configuration)
    {
        this.ids = ids;
        // Takes the Id of each child under Insights:Distributors; ToHashSet drops duplicates, and
        // a child with no Id adds a null entry.
        seeded = configuration.GetSection("Insights:Distributors").GetChildren().Select(s => s["Id"]).ToHashSet();
    }

    /// <summary>
    /// Passing over the seeded ids is left to IdSequence.NextAsync; this class only supplies the
    /// "Distributors" key and the set.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Distributors", seeded);
}

public class DistributorReader : IDistributorReader
{
    private readonly InsightsStore store;

    public DistributorReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<DistributorModel> HandleAsync(DistributorGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<DistributorModel>(store, query));

    /// <summary>
    /// HasLegacyId works as a three-way filter: null keeps every distributor, true keeps those with
    /// a non-empty LegacyId, and false keeps those whose LegacyId is null or empty.
    /// </summary>
    public Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<DistributorModel>(store, query, all => all.Where(d => query.HasLegacyId == null || !string.IsNullOrEmpty(d.LegacyId) == query.HasLegacyId)));
}

/// <summary>
/// Unlike the three-argument repositories for other aggregates, this one also passes
/// IDistributorRequest to the base.
/// </summary>
public class DistributorRepository : AggregateRepository<DistributorIdentifier, DistributorAggregate, DistributorModel, IDistributorRequest>, IDistributorRepository
{
    public DistributorRepository(InsightsStore store)
        : base(store)
    {
    }
}

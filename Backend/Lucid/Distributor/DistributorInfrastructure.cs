/*
 * Stores distributor aggregates in the Lucid store, and issues distributor ids from a single
 * sequence shared by all distributors.
 */
using Bratalor.Lucid.Cloud.Domain.Distributor.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands;
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Distributor;

/// <summary>
/// This repository takes the distributor request type as a fourth type argument, unlike the client
/// group and device user repositories.
/// </summary>
public class DistributorRepository : AggregateRepository<DistributorIdentifier, DistributorAggregate, DistributorModel, IDistributorRequest>, IDistributorRepository
{
    public DistributorRepository(LucidStore store)
        : base(store)
    {
    }
}

public class DistributorIdGenerator : IDistributorIdGenerator
{
    private readonly IdSequence ids;

    public DistributorIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// One fixed key, Distributors, so every distributor id comes from the same counter.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Distributors");
}

/*
 * Provides system ids and system persistence. SystemIdGenerator draws the next id from the
 * IdSequence, and SystemRepository leaves all storage to the generic AggregateRepository over
 * LucidStore, typed with ISystemRequest.
 */
using Bratalor.Lucid.Cloud.Domain.System.Aggregate;
using Bratalor.Lucid.Cloud.Domain.System.Commands;
using Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.System.Models;
using Bratalor.Lucid.Cloud.Domain.System.Infrastructure;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.System;

public class SystemIdGenerator : ISystemIdGenerator
{
    private readonly IdSequence ids;

    public SystemIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The key is a fixed string, so every system id comes from the single "Systems" sequence.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Systems");
}

public class SystemRepository : AggregateRepository<SystemIdentifier, SystemAggregate, SystemModel, ISystemRequest>, ISystemRepository
{
    public SystemRepository(LucidStore store)
        : base(store)
    {
    }
}

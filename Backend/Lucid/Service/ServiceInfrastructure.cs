/*
 * Provides service ids and service persistence. ServiceIdGenerator draws the next id from the
 * IdSequence, and ServiceRepository passes all storage to the generic AggregateRepository over
 * LucidStore.
 */
using Bratalor.Lucid.Cloud.Domain.Service.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Service.Commands;
using Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Infrastructure;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Service;

public class ServiceIdGenerator : IServiceIdGenerator
{
    private readonly IdSequence ids;

    public ServiceIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The key has no placeholders, so every service id comes from the one "Services" sequence.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Services");
}

public class ServiceRepository : AggregateRepository<ServiceIdentifier, ServiceAggregate, ServiceModel, IServiceRequest>, IServiceRepository
{
    public ServiceRepository(LucidStore store)
        : base(store)
    {
    }
}

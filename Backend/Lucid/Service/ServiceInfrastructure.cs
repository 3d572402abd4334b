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

    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Services");
}

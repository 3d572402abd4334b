using Bratalor.Lucid.Cloud.Domain.Biomarker.Infrastructure;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Biomarker;

public class BiomarkerIdGenerator : IBiomarkerIdGenerator
{
    private readonly IdSequence ids;

    public BiomarkerIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Biomarkers");
}

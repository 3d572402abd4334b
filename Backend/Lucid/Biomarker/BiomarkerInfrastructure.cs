/*
 * Persists biomarkers and numbers them: ids come from IdSequence under the single key Biomarkers,
 * and the repository forwards LucidStore to AggregateRepository, which is also typed by the
 * biomarker request interface.
 */
using Bratalor.Lucid.Cloud.Domain.Biomarker.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Commands;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;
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

    /// <summary>
    /// One fixed key is used, so biomarker ids are not scoped by account.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Biomarkers");
}

public class BiomarkerRepository : AggregateRepository<BiomarkerIdentifier, BiomarkerAggregate, BiomarkerModel, IBiomarkerRequest>, IBiomarkerRepository
{
    public BiomarkerRepository(LucidStore store)
        : base(store)
    {
    }
}

/*
 * Supplies the indication id generator and repository. Ids come from the shared IdSequence under
 * the "Indications" key, while loading and saving come from AggregateRepository over LucidStore,
 * which is also given the indication request type.
 */
using Bratalor.Lucid.Cloud.Domain.Indication.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Indication.Commands;
using Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;
using Bratalor.Lucid.Cloud.Domain.Indication.Infrastructure;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Indication;

public class IndicationIdGenerator : IIndicationIdGenerator
{
    private readonly IdSequence ids;

    public IndicationIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The key has no parent segment, so every indication shares a single counter. The token is not
    /// passed on.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Indications");
}

public class IndicationRepository : AggregateRepository<IndicationIdentifier, IndicationAggregate, IndicationModel, IIndicationRequest>, IIndicationRepository
{
    public IndicationRepository(LucidStore store)
        : base(store)
    {
    }
}

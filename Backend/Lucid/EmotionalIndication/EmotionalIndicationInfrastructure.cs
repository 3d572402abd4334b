/*
 * Wires emotional indications to storage. An id generator draws the next id from the shared
 * IdSequence, and the repository takes all loading and saving from AggregateRepository over
 * LucidStore. The repository also passes the emotional indication request type as a fourth type
 * argument to its base.
 */
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Aggregate;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Infrastructure;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.EmotionalIndication;

public class EmotionalIndicationIdGenerator : IEmotionalIndicationIdGenerator
{
    private readonly IdSequence ids;

    public EmotionalIndicationIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The key carries no account or other parent segment, so every emotional indication draws from
    /// one sequence. The token is not passed on to NextAsync.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"EmotionalIndications");
}

public class EmotionalIndicationRepository : AggregateRepository<EmotionalIndicationIdentifier, EmotionalIndicationAggregate, EmotionalIndicationModel, IEmotionalIndicationRequest>, IEmotionalIndicationRepository
{
    public EmotionalIndicationRepository(LucidStore store)
        : base(store)
    {
    }
}

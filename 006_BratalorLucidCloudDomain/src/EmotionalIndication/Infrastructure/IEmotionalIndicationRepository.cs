using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Aggregate;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Infrastructure;

/// <summary>
/// Loads and saves EmotionalIndication aggregates.
/// </summary>
public interface IEmotionalIndicationRepository : IAggregateRepository<EmotionalIndicationIdentifier, EmotionalIndicationAggregate, EmotionalIndicationModel, IEmotionalIndicationRequest>
{
}

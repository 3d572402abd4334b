using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.Indication.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Indication.Commands;
using Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Infrastructure;

/// <summary>
/// Loads and saves Indication aggregates.
/// </summary>
public interface IIndicationRepository : IAggregateRepository<IndicationIdentifier, IndicationAggregate, IndicationModel, IIndicationRequest>
{
}

using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.Client.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Client.Commands;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;

/// <summary>
/// Loads and saves Client aggregates.
/// </summary>
public interface IClientRepository : IAggregateRepository<ClientIdentifier, ClientAggregate, ClientModel, IClientRequest>
{
}

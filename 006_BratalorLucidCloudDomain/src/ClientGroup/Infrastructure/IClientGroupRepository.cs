using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Aggregate;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Infrastructure;

/// <summary>
/// Loads and saves ClientGroup aggregates.
/// </summary>
public interface IClientGroupRepository : IAggregateRepository<ClientGroupIdentifier, ClientGroupAggregate, ClientGroupModel>
{
}

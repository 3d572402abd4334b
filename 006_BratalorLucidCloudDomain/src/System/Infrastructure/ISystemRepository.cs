using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.System.Aggregate;
using Bratalor.Lucid.Cloud.Domain.System.Commands;
using Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.System.Models;

namespace Bratalor.Lucid.Cloud.Domain.System.Infrastructure;

/// <summary>
/// Loads and saves System aggregates.
/// </summary>
public interface ISystemRepository : IAggregateRepository<SystemIdentifier, SystemAggregate, SystemModel, ISystemRequest>
{
}

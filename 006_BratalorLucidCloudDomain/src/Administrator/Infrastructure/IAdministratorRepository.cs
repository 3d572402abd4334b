using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.Administrator.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;

/// <summary>
/// Loads and saves Administrator aggregates.
/// </summary>
public interface IAdministratorRepository : IAggregateRepository<AdministratorIdentifier, AdministratorAggregate, AdministratorModel, IAdministratorRequest>
{
}

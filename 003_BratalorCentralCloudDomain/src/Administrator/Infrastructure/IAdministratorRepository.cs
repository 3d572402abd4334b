using Bratalor.Central.Cloud.Domain.Administrator.Aggregate;
using Bratalor.Central.Cloud.Domain.Administrator.Commands;
using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.Administrator.Infrastructure
{
    /// <summary>
    /// Loads and saves administrator aggregates.
    /// </summary>
    public interface IAdministratorRepository : IAggregateRepository<AdministratorIdentifier, AdministratorAggregate, AdministratorModel, IAdministratorRequest>
    {
    }
}

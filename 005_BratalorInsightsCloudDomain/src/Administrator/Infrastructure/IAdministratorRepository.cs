using Bratalor.Insights.Cloud.Domain.Administrator.Aggregate;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure
{
    /// <summary>
    /// Loads and saves Administrator aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IAdministratorRepository : IAggregateRepository<AdministratorIdentifier, AdministratorAggregate, AdministratorModel, IAdministratorRequest>
    {
    }
}

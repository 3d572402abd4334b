using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates customer import orchestration runs.
    /// </summary>
    public interface ICustomerImportOrchestrationRepository : IOrchestrationRepository<CustomerImportOrchestrationIdentifier, CustomerImportOrchestrationModel>
    {
    }
}

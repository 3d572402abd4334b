using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored customer import orchestration runs.
    /// </summary>
    public interface ICustomerImportOrchestrationReader : IOrchestrationSequentialReader<CustomerImportOrchestrationModel>
    {
    }
}

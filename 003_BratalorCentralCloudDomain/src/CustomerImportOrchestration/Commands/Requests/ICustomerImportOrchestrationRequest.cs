using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer import orchestration command can carry.
    /// </summary>
    public interface ICustomerImportOrchestrationRequest : IOrchestrationRequest
    {
    }
}

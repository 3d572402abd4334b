using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a invoice net suite import orchestration command can carry.
    /// </summary>
    public interface IInvoiceNetSuiteImportOrchestrationRequest : IOrchestrationRequest
    {
    }
}

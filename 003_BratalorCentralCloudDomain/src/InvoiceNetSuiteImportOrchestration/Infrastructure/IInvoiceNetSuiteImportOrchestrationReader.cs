using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored invoice net suite import orchestration runs.
    /// </summary>
    public interface IInvoiceNetSuiteImportOrchestrationReader : IOrchestrationSequentialReader<InvoiceNetSuiteImportOrchestrationModel>
    {
    }
}

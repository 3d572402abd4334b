using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates invoice net suite import orchestration runs.
    /// </summary>
    public interface IInvoiceNetSuiteImportOrchestrationRepository : IOrchestrationRepository<InvoiceNetSuiteImportOrchestrationIdentifier, InvoiceNetSuiteImportOrchestrationModel>
    {
    }
}

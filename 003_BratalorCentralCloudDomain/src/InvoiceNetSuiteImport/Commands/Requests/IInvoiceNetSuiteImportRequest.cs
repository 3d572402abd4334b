using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a invoice net suite import command can carry.
    /// </summary>
    public interface IInvoiceNetSuiteImportRequest : IAggregateRequest
    {
    }
}

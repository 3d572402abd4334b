/*
 * Wraps a request in an aggregate command aimed at one invoice import identifier; T must implement
 * IInvoiceNetSuiteImportRequest, and userId is optional, defaulting to null.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands
{
    public class InvoiceNetSuiteImportCommand<T> : AggregateCommand<InvoiceNetSuiteImportIdentifier, T>
        where T : IInvoiceNetSuiteImportRequest
    {
        public InvoiceNetSuiteImportCommand(InvoiceNetSuiteImportIdentifier identifier, T request, string userId = null)
            : base(identifier, request, userId)
        { }
    }
}

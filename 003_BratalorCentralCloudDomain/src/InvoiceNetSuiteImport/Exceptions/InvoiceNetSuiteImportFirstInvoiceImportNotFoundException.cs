/*
 * Gives a distinct ObjectNotFoundException subtype that callers can catch on its own; the three
 * constructors match the usual exception shapes and pass the message and inner exception straight
 * to the base.
 */
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Exceptions
{
    public class InvoiceNetSuiteImportFirstInvoiceImportNotFoundException : ObjectNotFoundException
    {
        public InvoiceNetSuiteImportFirstInvoiceImportNotFoundException()
        { }

        public InvoiceNetSuiteImportFirstInvoiceImportNotFoundException(string message)
            : base(message)
        { }

        public InvoiceNetSuiteImportFirstInvoiceImportNotFoundException(string message, System.Exception inner)
            : base(message, inner)
        { }
    }
}

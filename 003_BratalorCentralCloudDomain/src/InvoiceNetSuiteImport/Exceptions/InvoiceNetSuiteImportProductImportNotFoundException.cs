/*
 * Adds a separate ObjectNotFoundException subtype so this case can be caught apart from others;
 * each constructor hands its message and inner exception unchanged to the base.
 */
using System;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Exceptions
{
    public class InvoiceNetSuiteImportProductImportNotFoundException : ObjectNotFoundException
    {
        public InvoiceNetSuiteImportProductImportNotFoundException()
        { }

        public InvoiceNetSuiteImportProductImportNotFoundException(string message)
            : base(message)
        { }

        public InvoiceNetSuiteImportProductImportNotFoundException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}

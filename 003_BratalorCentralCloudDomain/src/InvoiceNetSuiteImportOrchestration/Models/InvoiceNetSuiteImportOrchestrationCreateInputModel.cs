/*
 * Holds create-time options: a Full flag and the invoice ids to import.
 */
using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models
{
    public class InvoiceNetSuiteImportOrchestrationCreateInputModel
    {
        public InvoiceNetSuiteImportOrchestrationCreateInputModel()
        {
            // With these defaults, an untouched model means a non-full import with an empty id
            // list rather than null.
            Full = false;
            InvoiceIdsToImport = new List<string>();
        }

        public bool Full { get; set; }
        public IEnumerable<string> InvoiceIdsToImport { get; set; }
    }
}

/*
 * Holds the orchestration input: an optional CheckOnOrAfter time and the invoice ids to import.
 */
using System;
using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models
{
    public class InvoiceNetSuiteImportOrchestrationInputModel
    {
        public InvoiceNetSuiteImportOrchestrationInputModel()
        {
            // The list starts empty rather than null and stays so until a caller replaces it.
            InvoiceIdsToImport = new List<string>();
        }

        public DateTime? CheckOnOrAfter { get; set; }
        public IEnumerable<string> InvoiceIdsToImport { get; set; }
    }
}

/*
 * Holds running orchestration totals of completed, skipped and error items, plus the last checked
 * modification date and invoice ids; it has the process result's fields except HasMore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models
{
    public class InvoiceNetSuiteImportOrchestrationProgressModel
    {
        public InvoiceNetSuiteImportOrchestrationProgressModel()
        {
            // Counts start at zero, while LastCheckedLastModifiedDate and InvoiceIdsToImport are
            // left null.
            CompletedCount = 0;
            SkippedCount = 0;
            ErrorCount = 0;
        }

        [Required]
        public int CompletedCount { get; set; }

        [Required]
        public int SkippedCount { get; set; }

        [Required]
        public int ErrorCount { get; set; }

        public DateTime? LastCheckedLastModifiedDate { get; set; }

        public IEnumerable<string> InvoiceIdsToImport { get; set; }
    }
}

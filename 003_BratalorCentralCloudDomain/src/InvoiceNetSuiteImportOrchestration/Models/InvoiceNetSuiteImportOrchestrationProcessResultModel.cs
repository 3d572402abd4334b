/*
 * Reports the outcome of one processing pass: completed, skipped and error counts, the last
 * checked modification date, whether more remains, and invoice ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models
{
    public class InvoiceNetSuiteImportOrchestrationProcessResultModel
    {
        public InvoiceNetSuiteImportOrchestrationProcessResultModel()
        {
            // Counts start at zero and HasMore at false, so an untouched result reads as a pass
            // that did nothing and has nothing left.
            CompletedCount = 0;
            ErrorCount = 0;
            SkippedCount = 0;
            HasMore = false;
        }
        [Required]
        public int CompletedCount { get; set; }

        [Required]
        public int SkippedCount { get; set; }

        [Required]
        public int ErrorCount { get; set; }

        public DateTime? LastCheckedLastModifiedDate { get; set; }

        public bool HasMore { get; set; }

        /// <summary>
        /// Unlike the counts, this list has no default and is null until set.
        /// </summary>
        public IEnumerable<string> InvoiceIdsToImport { get; set; }
    }
}

/*
 * Result of one processing pass: completed, skipped and error counts start at zero, alongside the
 * last checked modified date, a HasMore flag defaulting to false, and the subscription ids.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models
{
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationProcessResultModel
    {
        [Required]
        public int CompletedCount { get; set; } = 0;
        [Required]
        public int SkippedCount { get; set; } = 0;
        [Required]
        public int ErrorCount { get; set; } = 0;
        public DateTime? LastCheckedLastModifiedDate { get; set; } = default; 
        public bool HasMore { get; set; } = false; 
        public IEnumerable<string>? SubscriptionIdsToImport { get; set; } = default; 
    }
}

/*
 * Progress of an orchestration, with the same three counters, last checked modified date and
 * subscription id list as the process result, but without a HasMore flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models
{
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationProgressModel
    {
        [Required]
        public int CompletedCount { get; set; } = 0; 
        [Required]
        public int SkippedCount { get; set; } = 0; 
        [Required]
        public int ErrorCount { get; set; } = 0; 
        public DateTime? LastCheckedLastModifiedDate { get; set; } = default; 
        public IEnumerable<string>? SubscriptionIdsToImport { get; set; } = default; 
    }
}

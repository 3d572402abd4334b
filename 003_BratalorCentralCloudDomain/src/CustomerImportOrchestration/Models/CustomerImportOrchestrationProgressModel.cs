/*
 * Running tallies for a customer import orchestration. The completed, skipped and error counts
 * start at zero, while the two dates stay null until some progress records them.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models
{
    public class CustomerImportOrchestrationProgressModel
    {
        public CustomerImportOrchestrationProgressModel()
        {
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

        public DateTime? CheckedAllOnOrBefore { get; set; }

        public DateTime? LatestProcessedLastModifiedDate { get; set; }
    }
}

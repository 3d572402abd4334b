/*
 * Holds a run's stored counters and the newest registration date it handled. The next create reads
 * LastCheckedLastModifiedDate from here as its start.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models
{
    public class ReferralBonusOrchestrationProgressModel
    {
        [Required]
        public int CompletedCount { get; set; }

        [Required]
        public int SkippedCount { get; set; }

        [Required]
        public int ErrorCount { get; set; }

        public DateTime? LastCheckedLastModifiedDate { get; set; }
    }
}

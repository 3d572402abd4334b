using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models
{
    /// <summary>
    /// Totals from one processing pass; HasMore asks for another pass.
    /// </summary>
    public class ReferralBonusOrchestrationProcessResultModel
    {
        [Required]
        public int CompletedCount { get; set; }

        [Required]
        public int SkippedCount { get; set; }

        [Required]
        public int ErrorCount { get; set; }

        public DateTime? LastCheckedLastModifiedDate { get; set; }

        public bool HasMore { get; set; }
    }
}

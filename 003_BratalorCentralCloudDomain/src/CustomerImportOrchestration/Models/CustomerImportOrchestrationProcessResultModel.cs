using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models
{
    public class CustomerImportOrchestrationProcessResultModel
    {
        /// <summary>
        /// Counts start at zero and HasMore starts false, so a result that processes nothing still
        /// reports a completed pass with no further page.
        /// </summary>
        public CustomerImportOrchestrationProcessResultModel()
        {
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

        /// <summary>
        /// How far into time did we get when checking for orchestrations
        /// </summary>
        public DateTime CheckedAllOnOrBefore { get; set; }

        /// <summary>
        /// When true, ContinuationToken is what resumes the next pass.
        /// </summary>
        public bool HasMore { get; set; }

        public string ContinuationToken { get; set; }

        /// <summary>
        /// Orchestrations which were still running when we stopped
        /// checking.
        /// </summary>
        public IEnumerable<string> UnfinishedIds { get; set; }

        /// <summary>
        /// Null while no item has been processed.
        /// </summary>
        public DateTime? LatestProcessedLastModifiedDate { get; set; }
    }
}

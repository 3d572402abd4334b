/*
 * Carries a program run's account id and id, both required for validation, plus an optional ETag
 * and the blob's last-modified time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunBlobSummaryModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        public DateTime? BlobLastModifiedDate { get; set; }
    }
}

/*
 * Holds one Pro import as callers read it: the customer and Pro ids it covers, its process status
 * and any error, its timing, its lock state and its import metrics, each required field marked for
 * validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models
{
    /// <summary>
    /// Read model of a Pro import; Duration, LockExpiration and Locked are derived values.
    /// </summary>
    public class SubscriptionProImportModel : IAggregateModel
    {
        [Required] public string Id { get; set; }
        public string ETag { get; set; }
        [Required] public AggregateInfoModel AggregateInfo { get; set; }
        [Required] public DateTime SubscriptionLastModifiedDate { get; set; }
        [Required] public string CustomerId { get; set; }
        public string ProClinicId { get; set; }
        public string ProLicenseId { get; set; }
        public string ProLicenseId2 { get; set; }
        [Required] public ProcessStatusEnum Status { get; set; }
        public ErrorModel Error { get; set; }
        [Required] public DateTime StartDate { get; set; }
        /// <summary>
        /// EndDate and LockExpiration are nullable, unlike StartDate, so code reading this model
        /// must handle a missing value for both.
        /// </summary>
        public DateTime? EndDate { get; set; }
        public bool WaitingOnCredentials { get; set; }
        public bool WaitingOnPrescription { get; set; }
        [Required] public TimeSpan Duration { get; set; }
        public DateTime? LockExpiration { get; set; }
        [Required] public bool Locked { get; set; }
        [Required] public ImportMetricsModel Metrics { get; set; }
    }
}

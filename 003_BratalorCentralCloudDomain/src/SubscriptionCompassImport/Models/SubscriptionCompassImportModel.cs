/*
 * Holds the state of one subscription Compass import: its id and ETag, aggregate info, customer
 * and Compass ids, process status and error, start, end and duration, lock flag and expiry, and
 * metrics.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models
{
    public class SubscriptionCompassImportModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }
        public string? ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        [Required]
        public DateTime SubscriptionLastModifiedDate { get; set; }
        /// <summary>
        /// The type is nullable, but RequiredAttribute validation still rejects a null or empty
        /// CustomerId.
        /// </summary>
        [Required]
        public string? CustomerId { get; set; }
        public string? CompassAccountId { get; set; }
        public string? CompassLicenseId { get; set; }
        [Required]
        public ProcessStatusEnum Status { get; set; }
        public bool WaitingOnPrescriptionOrCredentials { get; set; }
        public ErrorModel? Error { get; set; }
        [Required]
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        [Required]
        public TimeSpan Duration { get; set; }
        public DateTime? LockExpiration { get; set; }
        /// <summary>
        /// On a non-nullable bool, and likewise on the DateTime, TimeSpan and enum members,
        /// [Required] never fails, because their default values are not null.
        /// </summary>
        [Required]
        public bool Locked { get; set; }
        [Required]
        public ImportMetricsModel Metrics { get; set; }
    }
}

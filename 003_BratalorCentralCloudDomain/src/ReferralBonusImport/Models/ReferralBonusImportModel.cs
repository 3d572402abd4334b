/*
 * Holds one referral bonus import as the reader returns it. The query handler runs
 * ReferralBonusImportPropertyCalculator.AddProperties on every model it returns, and the referral
 * bonus orchestration uses Id, ETag and Status to choose between skip, create and rerun.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models
{
    /// <summary>
    /// Read model of a referral bonus import; Duration, LockExpiration and Locked are derived values.
    /// </summary>
    public class ReferralBonusImportModel : IAggregateModel
    {
        [Required] public string Id { get; set; }
        /// <summary>
        /// The orchestration sends this back with Id when it reruns an import, and a conflicting
        /// change makes the rerun fail with OptimisticConcurrencyException.
        /// </summary>
        public string ETag { get; set; }
        [Required] public AggregateInfoModel AggregateInfo { get; set; }
        [Required] public string CustomerId { get; set; }
        [Required] public ReferralBonusReferralModel Referral { get; set; }
        [Required] public ReferralBonusTypeEnum Type { get; set; }
        public bool ReferralBonusCreatedInChargify { get; set; }
        public bool NotificationSent { get; set; }
        /// <summary>
        /// Running or Completed makes the orchestration skip the import, and any other status leads
        /// it to rerun.
        /// </summary>
        [Required] public ProcessStatusEnum Status { get; set; }
        public ErrorModel Error { get; set; }
        [Required] public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        [Required] public TimeSpan Duration { get; set; }
        public DateTime? LockExpiration { get; set; }
        [Required] public bool Locked { get; set; }
        [Required] public ImportMetricsModel Metrics { get; set; }
    }
}

/*
 * Data shape of a promotion aggregate: its name, product family, linked coupon and software
 * product ids, library name lists, an optional date window, subscription and pick-up options,
 * status flags and free-trial settings. Several members carry [Required] for validation.
 */
using Bratalor.Central.Cloud.Domain.Coupon.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Software.Models;

namespace Bratalor.Central.Cloud.Domain.Promotion.Models
{
    public class PromotionModel : IAggregateModel
    {
        /// <summary>
        /// Allows both subscription options and turns both block flags off, so a new model permits
        /// monthly and yearly billing unless a caller sets otherwise.
        /// </summary>
        public PromotionModel()
        {
            AllowMonthlySubscription = true;
            AllowYearlySubscription = true;
            BlockReferrals = false;
            BlockHandCradle = false;
        }

        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public string ProductFamilyHandle { get; set; }

        [Required]
        public string ProductFamilyId { get; set; }

        /// <summary>
        /// Ids of linked coupons. The detail query loads these, and it throws if any id is missing
        /// from the coupon lookup.
        /// </summary>
        public IEnumerable<string> CouponIds { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        [Required]
        public bool AllowPickUp { get; set; }

        [Required]
        public bool AllowMonthlySubscription { get; set; }

        [Required]
        public bool AllowYearlySubscription { get; set; }

        [Required]
        public IEnumerable<string> SoftwareProductIds { get; set; }
        public IEnumerable<string> Compass2LibraryNames { get; set; }
        public IEnumerable<string> Compass5LibraryNames { get; set; }
        public IEnumerable<string> BalanceLibraryNames { get; set; }
        public IEnumerable<string> LucidLibraryNames { get; set; }

        [Required]
        public bool Active { get; set; }

        [Required]
        public bool Archived { get; set; }

        [Required]
        public bool BlockReferrals { get; set; }

        [Required]
        public bool BlockHandCradle { get; set; }

        public int? FreeTrialDays { get; set; }

        public DateTime? FreeTrialEndDate { get; set; }
    }
}

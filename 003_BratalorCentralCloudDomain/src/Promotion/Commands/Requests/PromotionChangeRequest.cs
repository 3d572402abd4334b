/*
 * Carries the editable fields of an existing promotion for the change command, which validates
 * them and applies them to the loaded aggregate. It has no product family fields, because the
 * handler reads the family from the stored aggregate. It adds Archived, which forces the computed
 * Active flag to false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests
{
    public class PromotionChangeRequest : IPromotionRequest, IAggregateRequest
    {
        /// <summary>
        /// Both subscription kinds default to allowed and both blocks default to off, so a request
        /// built without setting them keeps these values.
        /// </summary>
        public PromotionChangeRequest()
        {
            AllowMonthlySubscription = true;
            AllowYearlySubscription = true;
            BlockReferrals = false;
            BlockHandCradle = false;
        }

        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Optional; more than ten IDs, or any ID not found in the aggregate's product family,
        /// fails the change.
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

        /// <summary>
        /// When true, GetActive returns false regardless of the dates or coupons.
        /// </summary>
        [Required]
        public bool Archived { get; set; }

        public int? FreeTrialDays { get; set; }
        public DateTime? FreeTrialEndDate { get; set; }
        public bool BlockReferrals { get; set; }
        public bool BlockHandCradle { get; set; }
    }
}

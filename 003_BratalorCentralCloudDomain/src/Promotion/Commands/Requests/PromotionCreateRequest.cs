/*
 * Client input for creating a promotion. The handler requires Name and ProductFamilyHandle,
 * resolves the handle to a product family and validates the name, library lists and coupons. It
 * then copies the fields into a PromotionCreateForAggregateRequest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests
{
    public class PromotionCreateRequest : IPromotionRequest, IAggregateRequest
    {
        public PromotionCreateRequest()
        {
            AllowMonthlySubscription = true;
            AllowYearlySubscription = true;
            BlockReferrals = false;
            BlockHandCradle = false;
        }

        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Resolved to a product family whose Id scopes the coupon validation; the family Id itself
        /// is not taken from the client.
        /// </summary>
        [Required]
        public string ProductFamilyHandle { get; set; }

        /// <summary>
        /// Optional; null or empty skips the coupon validation, and more than ten IDs are rejected.
        /// A promotion created without coupons computes as inactive.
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
        /// <summary>
        /// Each non-empty list must name libraries found under its own software product, or the
        /// create fails with ObjectNotFoundException.
        /// </summary>
        public IEnumerable<string> Compass2LibraryNames { get; set; }
        public IEnumerable<string> Compass5LibraryNames { get; set; }
        public IEnumerable<string> BalanceLibraryNames { get; set; }
        public IEnumerable<string> LucidLibraryNames { get; set; }
        public int? FreeTrialDays { get; set; }
        public DateTime? FreeTrialEndDate { get; set; }
        public bool BlockReferrals { get; set; }
        public bool BlockHandCradle { get; set; }
    }
}

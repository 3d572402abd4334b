/*
 * Holds the create data in the form passed to the promotion aggregate constructor: the client's
 * create request plus the resolved product family Id. The handler fills it field by field, so its
 * members must stay in step with the create request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests
{
    public class PromotionCreateForAggregateRequest : IPromotionRequest, IAggregateRequest
    {
        /// <summary>
        /// Same defaults as the client create request; the handler overwrites all four with the
        /// request's values.
        /// </summary>
        public PromotionCreateForAggregateRequest()
        {
            AllowMonthlySubscription = true;
            AllowYearlySubscription = true;
            BlockReferrals = false;
            BlockHandCradle = false;
        }

        [Required]
        public string Name { get; set; }

        [Required]
        public string ProductFamilyHandle { get; set; }

        /// <summary>
        /// Set from the product family found by handle, with its Id converted to a string.
        /// </summary>
        [Required]
        public string ProductFamilyId { get; set; }

        /// <summary>
        /// Already checked against this product family before this object is built, so it holds at
        /// most ten IDs, each of them found there.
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
        public int? FreeTrialDays { get; set; }
        public DateTime? FreeTrialEndDate { get; set; }
        public bool BlockReferrals { get; set; }
        public bool BlockHandCradle { get; set; }
    }
}

/*
 * Holds an account license's dates, subscription and distributor identifiers and status, with
 * validation attributes requiring every property except Type.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Account.Models
{
    public class AccountLicenseModel
    {
        /// <summary>
        /// Sets Type to Business, so a license built without an explicit Type is Business.
        /// </summary>
        public AccountLicenseModel()
        {
            Type = AccountLicenseTypeEnum.Business;
        }
        [Required]
        public DateTime ExpirationDate { get; set; }

        [Required]
        public DateTime KillDate { get; set; }

        [Required]
        public string SubscriptionId { get; set; }

        [Required]
        public string DistributorId { get; set; }

        [Required]
        public AccountLicenseStatusEnum Status { get; set; }

        /// <summary>
        /// Not required by validation; it keeps the constructor's Business default unless set.
        /// </summary>
        public AccountLicenseTypeEnum Type { get; set; }
    }
}

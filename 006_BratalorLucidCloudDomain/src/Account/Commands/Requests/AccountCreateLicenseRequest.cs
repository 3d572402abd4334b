/*
 * Carries the license part of a create request. The handler requires SubscriptionId to be unused
 * by other accounts and DistributorId to be non-empty and found by the distributor query.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountCreateLicenseRequest : IAccountRequest, IAggregateRequest
    {
        [Required]
        public DateTime ExpirationDate { get; set; }
        
        [Required]
        public string SubscriptionId { get; set; }
        
        [Required]
        public string DistributorId { get; set; }
        
        [Required]
        public AccountLicenseTypeEnum Type { get; set; }
    }
}

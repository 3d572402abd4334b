/*
 * Carries replacement customer details: name and email are [Required], while phone, company and
 * referral code may be absent. The handler normalizes a changed phone to E.164 and turns an empty
 * one into null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeCustomerRequest : IAccountRequest, IAggregateRequest
    {
        [Required]
        public PersonNameModel Name { get; set; }

        [Required]
        public string Email { get; set; }

        public string Phone { get; set; }

        public string Company { get; set; }
        
        public string ReferralCode { get; set; }
    }
}

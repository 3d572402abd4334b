/*
 * Carries the data to create a client by referral. Unlike ClientCreateRequest, contact info and a
 * referral code are required, and there is no ParentId.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientCreateReferralRequest: IClientRequest
    {
        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        [Required]
        public ClientContactInfoModel ContactInfo { get; set; }
        
        [Required]
        public string ReferralCode { get; set; }
        
        public string ReferredByClientId { get; set; }
    }
}

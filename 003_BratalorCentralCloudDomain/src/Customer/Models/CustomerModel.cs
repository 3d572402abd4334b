/*
 * The core customer record. Id, Name and Email are marked Required, while the user id, phone,
 * company, shipping address and referral code are optional. AggregateInfo holds the aggregate info
 * model from the cloud core library.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerModel
    {
        [Required]
        public string Id { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }
        public string UserId { get; set; }
        [Required]
        public PersonNameSummaryModel Name { get; set; }
        [Required]
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Company { get; set; }
        public StreetAddressModel ShippingAddress { get; set; }

        public string ReferralCode { get; set; }
    }
}

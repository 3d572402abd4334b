/*
 * Holds who referred a registration: the referrer's name, which is required, plus optional contact
 * data, customer id and referral code, and the referral source.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public class RegistrationReferralModel
    {
        /// <summary>
        /// Defaults Source to Customer when nothing else sets it.
        /// </summary>
        public RegistrationReferralModel()
        {
            this.Source = RegistrationReferralSourceEnum.Customer;
        }

        [Required]
        public Bratalor.Central.Cloud.Domain.Common.Models.PersonNameSummaryModel Name { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string CustomerId { get; set; }

        public string ReferralCode { get; set; }

        public RegistrationReferralSourceEnum Source { get; set; }
    }
}

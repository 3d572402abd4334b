/*
 * Holds the customer details captured with a registration: contact data, name, default address,
 * birth date, time zone and medical credentials.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public class RegistrationCustomerModel
    {
        public string Id { get; set; }

        public StreetAddressModel DefaultAddress { get; set; }

        /// <summary>
        /// Name and Email are the only members marked Required, so every other member may stay null
        /// and still pass validation.
        /// </summary>
        [Required]
        public Bratalor.Central.Cloud.Domain.Common.Models.PersonNameSummaryModel Name { get; set; }

        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? BlockedAlreadyOwnsProduct { get; set; }

        [Required]
        public string Email { get; set; }

        public string Phone { get; set; }

        public GenderEnum? Gender { get; set; }

        public DateModel DateOfBirth { get; set; }

        public string TimeZoneId { get; set; }

        public Bratalor.Central.Cloud.Domain.Customer.Models.CustomerMetadataMedicalCredentialsModel MedicalCredentials { get; set; }
    }
}

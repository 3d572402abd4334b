/*
 * Changes the registration's customer details. Name and Email are marked required, while gender,
 * birth date, phone, time zone and medical credentials are optional.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeCustomerRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public PersonNameSummaryModel Name { get; set; }

        /// <summary>
        /// Gender is nullable, so leaving it out is distinct from choosing any enum value.
        /// </summary>
        public GenderEnum? Gender { get; set; }
        
        public DateModel DateOfBirth { get; set; }

        [Required]
        public string Email { get; set; }
        public string Phone { get; set; }
        public string TimeZoneId { get; set; }
        public CustomerMetadataMedicalCredentialsModel MedicalCredentials { get; set; }
    }
}

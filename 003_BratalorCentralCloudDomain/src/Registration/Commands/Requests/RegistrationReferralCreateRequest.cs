/*
 * Holds the referral contact details given with a registration. Name is marked required, while
 * email and phone are optional.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationReferralCreateRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public PersonNameSummaryModel Name { get; set; }

        public string Email { get; set; }
        public string Phone { get; set; }
    }
}

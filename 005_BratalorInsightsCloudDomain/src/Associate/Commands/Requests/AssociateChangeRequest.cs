/*
 * Editable associate fields. The change handler normalizes a non-empty Phone to E.164, rejects a
 * Name used by another associate in the account, and saves Archived as given.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests
{
    public class AssociateChangeRequest : IAssociateRequest
    {
        [Required]
        public PersonNameModel Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string PhoneExtension { get; set; }

        public bool Archived { get; set; }
    }
}

/*
 * Request payload that replaces an agreement's name, body and archived flag through the
 * aggregate's Apply; because Archived is a non-nullable bool, an omitted value arrives as false.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands.Requests
{
    public class TermsAndConditionsAgreementChangeRequest : ITermsAndConditionsAgreementRequest, IAggregateRequest
    {
        [Required]
        public string Name { get; set; }
        [Required]
        public string Body { get; set; }
        [Required]
        public bool Archived { get; set; }
    }
}

/*
 * Request payload for creating an agreement, with Body and Name both Required; the aggregate
 * constructor copies both into the new aggregate.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands.Requests
{
    public class TermsAndConditionsAgreementAddRequest : ITermsAndConditionsAgreementRequest, IAggregateRequest
    {
		[Required]
        public string Body { get; set; }
		[Required]
        public string Name { get; set; }
    }
}

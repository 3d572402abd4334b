/*
 * Wraps a single terms-and-conditions agreement model for the account aggregate; the Required
 * attribute makes validation reject a request without it.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountAddTermsAndConditionsAgreementForAggregateRequest : IAccountRequest
    {
        [Required]
        public AccountTermsAndConditionsAgreementModel Agreement { get; set; }
    }
}

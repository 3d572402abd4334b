/*
 * Carries the language id to set on the account; validation rejects a request that omits it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeLanguageIdRequest : IAccountRequest
    {
        [Required]
        public string LanguageId { get; set; }
    }
}

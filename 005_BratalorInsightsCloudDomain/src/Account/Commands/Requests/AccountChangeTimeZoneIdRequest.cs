/*
 * Carries the time zone id to set on the account; validation rejects a request that omits it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeTimeZoneIdRequest : IAccountRequest
    {
        [Required]
        public string TimeZoneId { get; set; }
    }
}

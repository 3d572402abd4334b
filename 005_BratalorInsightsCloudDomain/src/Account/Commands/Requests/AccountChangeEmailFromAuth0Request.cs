/*
 * Carries a new email address for the account, which DataAnnotations validation requires to be
 * present.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeEmailFromAuth0Request : IAccountRequest
    {
        [Required]
        public string Email { get; set; }
    }
}

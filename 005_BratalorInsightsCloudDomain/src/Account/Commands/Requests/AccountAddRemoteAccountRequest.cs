/*
 * Carries the Id of a remote account to add, which validation requires to be present.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountAddRemoteAccountRequest : IAccountRequest
    {
        [Required]
        public string Id { get; set; }
    }
}

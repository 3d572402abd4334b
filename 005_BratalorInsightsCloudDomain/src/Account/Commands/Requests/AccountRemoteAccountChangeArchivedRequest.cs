/*
 * Carries only the Archived flag; as a non-nullable bool it always has a value, so Required never
 * rejects it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountRemoteAccountChangeArchivedRequest : IAccountRequest
    {
        [Required]
        public bool Archived { get; set; }
    }
}

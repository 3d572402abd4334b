/*
 * Carries only an Archived flag, with no request interface and no Id; as a bool it is never null,
 * so Required cannot reject it.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeRemoteAccountArchivedForControllerRequest
    {
        [Required]
        public bool Archived { get; set; }
    }
}

/*
 * Link for a remote scan invite, tied to a program run by account id and id; all three fields are
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunRemoteScanInviteLinkModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        [Required]
        public string Url { get; set; }
    }
}

/*
 * Pairs a required client model with optional remote account and remote client details, either of
 * which may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientWithRemoteDetailsModel
    {
        [Required]
        public ClientModel Client { get; set; }

        public ClientRemoteAccountDetailsModel RemoteAccount { get; set; }

        public ClientRemoteClientDetailsModel RemoteClient { get; set; }
    }
}

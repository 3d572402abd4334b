/*
 * Pairs a client's account id and id with a remote authorization token string. All three are
 * marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientRemoteAuthorizationTokenModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        [Required]
        public string RemoteAuthorizationToken { get; set; }
    }
}

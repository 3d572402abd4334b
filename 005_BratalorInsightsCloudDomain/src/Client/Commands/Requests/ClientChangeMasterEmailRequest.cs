/*
 * Carries the replacement email for the master client; it is marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeMasterEmailRequest: IClientRequest
    {
        [Required]
        public string Email{ get; set; }
    }
}

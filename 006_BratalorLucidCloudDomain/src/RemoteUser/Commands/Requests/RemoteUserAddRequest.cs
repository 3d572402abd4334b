/*
 * Request naming the first account and client for a remote user attached to an existing user.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests
{
    public class RemoteUserAddRequest : IRemoteUserRequest
    {
        [Required]
        public string? AccountId { get; set; }

        [Required]
        public string? ClientId { get; set; }
    }
}

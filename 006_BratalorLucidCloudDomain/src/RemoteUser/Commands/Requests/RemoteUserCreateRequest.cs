/*
 * Request to create a login user from an email and password, plus a remote user linked to the
 * given account and client.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests
{
    public class RemoteUserCreateRequest : IRemoteUserRequest
    {
        [Required]
        public string? AccountId { get; set; }

        [Required]
        public string? ClientId { get; set; }

        [Required]
        public string? Email { get; set; }

        [Required]
        public string? Password { get; set; }
    }
}

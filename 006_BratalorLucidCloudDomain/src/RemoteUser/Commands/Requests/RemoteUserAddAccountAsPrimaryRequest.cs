/*
 * Request to attach an account and its client to an existing remote user and make that account
 * primary.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests
{
    public class RemoteUserAddAccountAsPrimaryRequest : IRemoteUserRequest
    {
        [Required]
        public string? AccountId { get; set; }

        [Required]
        public string? ClientId { get; set; }
    }
}

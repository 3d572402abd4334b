/*
 * Request carrying the new language id for a remote user; the id is required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests
{
    public class RemoteUserChangeLanguageIdRequest : IRemoteUserRequest
    {
        [Required]
        public string? LanguageId { get; set; }
    }
}

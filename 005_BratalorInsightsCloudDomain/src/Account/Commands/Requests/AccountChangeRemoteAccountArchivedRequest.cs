/*
 * Names a remote account by a required Id and carries its Archived flag; the bool always has a
 * value, so only a missing Id can fail Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeRemoteAccountArchivedRequest : IAccountRequest
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}

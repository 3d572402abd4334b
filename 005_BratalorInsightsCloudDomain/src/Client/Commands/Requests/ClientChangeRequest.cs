/*
 * Carries the editable client fields. It has no ParentId or ReferredByClientId, so those keep
 * their creation values.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeRequest: IClientRequest
    {
        public ClientContactInfoModel ContactInfo { get; set; }

        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        public bool Archived { get; set; }
    }
}

/*
 * Carries the data for a new client. A set ParentId makes it a child, whose ContactInfo must be
 * null; otherwise ContactInfo needs an email.
 */
using Bratalor.Insights.Cloud.Domain.Client.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientCreateRequest : IClientRequest
    {
        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        public ClientContactInfoModel ContactInfo { get; set; }

        public string ParentId{ get; set; }
        
        public string ReferredByClientId { get; set; }
    }
}

/*
 * Wraps a client model with the parent's name and contact info and the referrer's name. Only
 * Client is required, and the rest may be null.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientWithDetailsModel
    {
        [Required]
        public ClientModel Client { get; set; }
        
        public PersonNameModel ParentName { get; set; }
        public ClientContactInfoModel ParentContactInfo { get; set; }

        public PersonNameModel ReferredByClientName { get; set; }
    }
}

using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientRemoteClientModel
    {
        public ClientRemoteClientModel()
        {
            // Placeholder link date used until a real one is assigned; without it the default
            // would be year one.
            LinkedDate = new DateTime(2020,1,1);
        }
        
        [Required(AllowEmptyStrings = false)]
        public string AccountId { get; set; }

        /// <summary>
        /// Local id to link an account-level client tree to a specific client within an account
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string Id { get; set; }

        /// <summary>
        /// Date the remote client was linked to a client
        /// </summary>
        [Required]
        public DateTime LinkedDate { get; set; }
    }
}

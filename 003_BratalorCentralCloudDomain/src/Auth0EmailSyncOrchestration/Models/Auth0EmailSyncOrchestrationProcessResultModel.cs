/*
 * Counters filled by one processing pass: users read, customers whose e-mail was refreshed, and
 * clients the remote service updated. LastCheckedLastModifiedDate records where the pass ended,
 * and IsMoreUserAccounts records whether it read 1000 or more users.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models
{
    public class Auth0EmailSyncOrchestrationProcessResultModel
    {
        public Auth0EmailSyncOrchestrationProcessResultModel()
        {
            this.CustomersUpdated = 0;
            this.LucidClientUpdated = 0;
            this.UsersChecked = 0;
            this.IsMoreUserAccounts = false;
        }

        [Required]
        public int UsersChecked { get; set; }

        [Required]
        public int CustomersUpdated { get; set; }


        [Required]
        public int LucidClientUpdated { get; set; }

        public DateTime? LastCheckedLastModifiedDate { get; set; }

        public bool IsMoreUserAccounts { get; set; }
    }
}

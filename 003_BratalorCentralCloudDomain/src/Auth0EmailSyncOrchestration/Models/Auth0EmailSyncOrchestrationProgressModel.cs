/*
 * Progress stored on a sync run, with the same counters and last-modified date as a pass result
 * but no more-accounts flag. A new run resumes from LastCheckedLastModifiedDate when it is set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models
{
    public class Auth0EmailSyncOrchestrationProgressModel
    {
        public Auth0EmailSyncOrchestrationProgressModel()
        {
            this.CustomersUpdated = 0;
            this.UsersChecked = 0;
            this.LucidClientUpdated = 0;
        }

        [Required]
        public int UsersChecked { get; set; }

        [Required]
        public int CustomersUpdated { get; set; }

        [Required]
        public int LucidClientUpdated { get; set; }

        public DateTime? LastCheckedLastModifiedDate { get; set; }
    }
}

/*
 * Reports the outcome of one Auth0 email sync processing step: how many users were checked, how
 * many accounts were updated, the last LastModified date examined and the IsMoreUserAccounts flag.
 * The constructor sets both counts to zero and the flag to false; the date stays null until set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models
{
    public class Auth0EmailSyncOrchestrationProcessResultModel
    {
        public Auth0EmailSyncOrchestrationProcessResultModel()
        {
            AccountsUpdated = 0;
            UsersChecked = 0;
            IsMoreUserAccounts = false;
        }

        [Required]
        public int UsersChecked { get; set; }

        [Required]
        public int AccountsUpdated { get; set; }

        public DateTime? LastCheckedLastModifiedDate { get; set; }

        public bool IsMoreUserAccounts { get; set; }
    }
}

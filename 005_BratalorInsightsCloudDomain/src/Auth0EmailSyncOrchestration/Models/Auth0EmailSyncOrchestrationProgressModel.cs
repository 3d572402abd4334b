/*
 * Holds running totals for an Auth0 email sync orchestration. It has the same counters and date as
 * the process result model but no IsMoreUserAccounts flag. Both counts start at zero and the date
 * starts as null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models
{
    public class Auth0EmailSyncOrchestrationProgressModel
    {
        public Auth0EmailSyncOrchestrationProgressModel()
        {
            AccountsUpdated = 0;
            UsersChecked = 0;
        }

        [Required]
        public int UsersChecked { get; set; }

        [Required]
        public int AccountsUpdated { get; set; }

        public DateTime? LastCheckedLastModifiedDate { get; set; }
    }
}

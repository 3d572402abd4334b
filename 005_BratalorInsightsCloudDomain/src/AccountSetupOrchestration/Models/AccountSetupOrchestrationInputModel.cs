/*
 * Input for an account-setup orchestration run, holding an optional Cutoff time that is null when
 * not set.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models
{
    public class AccountSetupOrchestrationInputModel
    {

        public AccountSetupOrchestrationInputModel()
        {

        }
    
        public DateTime? Cutoff { get; set; }
    }
}

/*
 * Describes one account-setup orchestration by adding two parts to the shared orchestration model:
 * a required input and a progress record that may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Converters;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models
{
    public class AccountSetupOrchestrationModel : OrchestrationModel
    {
        [Required]
        public AccountSetupOrchestrationInputModel Input { get; set; }

        public AccountSetupOrchestrationProgressModel Progress { get; set; }
    }
}

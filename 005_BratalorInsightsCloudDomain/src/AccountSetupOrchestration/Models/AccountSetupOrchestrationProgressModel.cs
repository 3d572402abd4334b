/*
 * Tracks how far an account-setup run has got: the two created counts, which start at zero, and
 * the date of the run. RunDate has no default here, so it stays DateTime.MinValue until it is set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Converters;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models
{
    public class AccountSetupOrchestrationProgressModel
    {
        public AccountSetupOrchestrationProgressModel()
        {
            this.NetSuiteCustomersCreated = 0;
            this.AccountMetricsCreated = 0;
        }

        [Required]
        public int NetSuiteCustomersCreated { get; set; }

        [Required]
        public int AccountMetricsCreated { get; set; }

        public DateTime RunDate { get; set; }
    }
}

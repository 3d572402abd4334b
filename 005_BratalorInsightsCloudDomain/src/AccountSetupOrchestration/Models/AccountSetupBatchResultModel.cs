/*
 * Carries the results of one account-setup batch as two counts: customers created and account
 * metrics created. The constructor starts both at zero and both are marked Required, so a default
 * instance already holds valid values.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Converters;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models
{
    public class AccountSetupBatchResultModel
    {
        public AccountSetupBatchResultModel()
        {
            this.NetSuiteCustomersCreated = 0;
            this.AccountMetricsCreated = 0;
        }

        [Required]
        public int NetSuiteCustomersCreated { get; set; }

        [Required]
        public int AccountMetricsCreated { get; set; }
    }
}

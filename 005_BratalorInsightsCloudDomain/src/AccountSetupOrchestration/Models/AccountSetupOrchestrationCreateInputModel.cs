/*
 * Input for creating an account-setup orchestration, with a single FullScan flag that stays false
 * unless the caller sets it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Converters;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models
{
    public class AccountSetupOrchestrationCreateInputModel
    {
        public AccountSetupOrchestrationCreateInputModel()
        {
            this.FullScan = false;
        }

        public bool FullScan { get; set; }

    }
}

/*
 * Orchestration record for a subscription import run, adding its input and progress to the base
 * OrchestrationModel. Input is marked Required for DataAnnotations validation, while Progress may
 * be null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models
{
    public class SubscriptionImportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public SubscriptionImportOrchestrationInputModel Input { get; set; }
        public SubscriptionImportOrchestrationProgressModel Progress { get; set; }
    }
}

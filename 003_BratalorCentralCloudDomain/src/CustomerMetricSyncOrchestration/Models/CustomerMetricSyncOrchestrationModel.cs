/*
 * Extends the base orchestration model with typed input and optional progress; the new Input hides
 * the base member and is required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;

public class CustomerMetricSyncOrchestrationModel : OrchestrationModel
{
    [Required]
    public new CustomerMetricSyncOrchestrationInputModel Input { get; set; }

    public CustomerMetricSyncOrchestrationProgressModel? Progress { get; set; }
}

using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;

/// <summary>
/// Run model adding the required input and optional progress to the base orchestration fields.
/// </summary>
public class CacheOrchestrationModel : OrchestrationModel
{
    /// <summary>
    ///     Gets and sets the run info.
    /// </summary>
    [Required]
    public CacheOrchestrationInputModel Input { get; set; }

    /// <summary>
    ///     Gets and sets the progress info.
    /// </summary>
    public CacheOrchestrationProgressModel Progress { get; set; }
}

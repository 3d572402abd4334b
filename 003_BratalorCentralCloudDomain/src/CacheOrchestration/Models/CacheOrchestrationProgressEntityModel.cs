using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;

public class CacheOrchestrationProgressEntityModel
{
    /// <summary>
    /// Counts start at zero so progress can be added to without null handling.
    /// </summary>
    public CacheOrchestrationProgressEntityModel()
    {
        CompletedCount = 0;
        SkippedCount = 0;
    }
        
    /// <summary>
    ///     Gets and sets the progress info.
    /// </summary>
    [Required]
    public int CompletedCount { get; set; }

    /// <summary>
    ///     Gets and sets the number of items skipped
    /// </summary>
    [Required]
    public int SkippedCount { get; set; }

    /// <summary>
    ///     Gets and sets the time that all items were updated on or before.
    /// </summary>
    public DateTime? CheckedAllOnOrBefore { get; set; }
        
    /// <summary>
    /// Null until at least one item has been processed.
    /// </summary>
    public DateTime? LatestProcessedLastModifiedDate {get; set; }
}

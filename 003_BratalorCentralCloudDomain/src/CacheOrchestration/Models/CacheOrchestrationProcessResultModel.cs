using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;

/// <summary>
/// Result of one processing step; counts start at zero and HasMore false, so a fresh result means
/// nothing done and nothing left.
/// </summary>
public class CacheOrchestrationProcessResultModel
{
    public CacheOrchestrationProcessResultModel()
    {
        CompletedCount = 0;
        SkippedCount = 0;
        HasMore = false;
    }
        
    /// <summary>
    ///     Gets and sets the entity that was processed.
    /// </summary>
    [Required]
    public string Entity { get; set; }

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
    ///     Gets and sets the time that all items were created on or before.
    /// </summary>
    public DateTime CheckedAllOnOrBefore { get; set; }

    /// <summary>
    ///     Gets and sets a value indicating whether more is to be processed
    /// </summary>
    public bool HasMore { get; set; }

    /// <summary>
    ///     Gets and sets the token to fetch the next page of the process.
    /// </summary>
    public string ContinuationToken { get; set; }

    /// <summary>
    ///     Gets and sets the list of any unfinished customer ids
    /// </summary>
    public IEnumerable<string> UnfinishedIds { get; set; }

    /// <summary>
    ///     Gets and sets the newest processed item's last modified date.
    /// </summary>
    public DateTime? LatestProcessedLastModifiedDate {get; set; }
}

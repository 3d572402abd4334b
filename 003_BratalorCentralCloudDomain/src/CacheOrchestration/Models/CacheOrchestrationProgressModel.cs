using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;

public class CacheOrchestrationProgressModel
{
    public CacheOrchestrationProgressModel()
    {
        // Created eagerly so the required customer progress is never null on a new model.
        CustomerWithMetadata = new();
    }

    /// <summary>
    ///     Gets and sets the record progress statistics.
    /// </summary>
    [Required]
    public CacheOrchestrationProgressEntityModel CustomerWithMetadata { get; set; }
}

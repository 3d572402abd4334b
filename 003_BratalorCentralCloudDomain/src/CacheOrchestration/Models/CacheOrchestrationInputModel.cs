using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;

public class CacheOrchestrationInputModel
{
    /// <summary>
    ///     Gets and sets the record input.
    /// </summary>
    public CacheOrchestrationInputEntityModel CustomerWithMetadata { get; set; }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;

/// <summary>
/// Time window for a run's customer check, with both ends inclusive.
/// </summary>
public class CacheOrchestrationInputEntityModel
{
    /// <summary>
    ///     Gets and sets the created date only on or after the provided value.
    /// </summary>
    public DateTime CheckOnOrAfter { get; set; }

    /// <summary>
    ///     Gets and sets the created date only on or before the provided value.
    /// </summary>
    public DateTime CheckOnOrBefore { get; set; }
}

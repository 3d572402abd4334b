using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands.Requests;

/// <summary>
/// Request to create a new <see cref="ChargifyProAddonAggregate"/>.
/// </summary>
public class ChargifyProAddonAddRequest : IChargifyProAddonRequest, IAggregateRequest
{
    /// <summary>
    /// Handle.
    /// </summary>
    public string? Handle { get; set; }

    /// <summary>
    /// Name.
    /// </summary>
    [Required]
    public string Name { get; set; }
}

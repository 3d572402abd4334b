using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands.Requests;

/// <summary>
/// Request to update an existing <see cref="ChargifyProAddonAggregate"/>.
/// </summary>
public class ChargifyProAddonChangeRequest : IChargifyProAddonRequest, IAggregateRequest
{
    /// <summary>
    /// True if the item is in Chargify but no longer in Pro. False/null if the item is in Chargify and is still in Pro.
    /// </summary>
    public bool Archived { get; set; }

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

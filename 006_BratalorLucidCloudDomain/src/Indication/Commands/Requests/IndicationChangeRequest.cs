using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;

/// <summary>
/// Replaces the fields of a indication; a published one cannot be archived.
/// </summary>
public class IndicationChangeRequest : IIndicationRequest
{
    [Required]
    public bool Archived { get; set; }

    [Required]
    public string Name { get; set; }

    public string Description { get; set; }
}

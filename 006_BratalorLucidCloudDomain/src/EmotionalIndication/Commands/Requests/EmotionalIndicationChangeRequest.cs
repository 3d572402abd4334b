using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;

/// <summary>
/// Replaces the fields of a emotionalindication; a published one cannot be archived.
/// </summary>
public class EmotionalIndicationChangeRequest : IEmotionalIndicationRequest
{
    [Required]
    public bool Archived { get; set; }

    [Required]
    public string Name { get; set; }

    public string Description { get; set; }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;

/// <summary>
/// Input for creating a emotionalindication; a new one is neither archived nor published.
/// </summary>
public class EmotionalIndicationCreateRequest : IEmotionalIndicationRequest
{
    [Required]
    public string Name { get; set; }

    public string Description { get; set; }
}

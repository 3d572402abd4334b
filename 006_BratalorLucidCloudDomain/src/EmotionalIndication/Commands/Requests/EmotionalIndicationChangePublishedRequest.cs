using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;

/// <summary>
/// Publishes or unpublishes a emotionalindication; an archived one cannot be published.
/// </summary>
public class EmotionalIndicationChangePublishedRequest : IEmotionalIndicationRequest
{
    [Required]
    public bool Published { get; set; }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;

/// <summary>
/// Publishes or unpublishes a indication; an archived one cannot be published.
/// </summary>
public class IndicationChangePublishedRequest : IIndicationRequest
{
    [Required]
    public bool Published { get; set; }
}

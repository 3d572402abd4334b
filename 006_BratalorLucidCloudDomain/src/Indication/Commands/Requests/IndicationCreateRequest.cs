using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;

/// <summary>
/// Input for creating a indication; a new one is neither archived nor published.
/// </summary>
public class IndicationCreateRequest : IIndicationRequest
{
    [Required]
    public string Name { get; set; }

    public string Description { get; set; }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;

/// <summary>
/// Input for creating a biomarker; a new one is neither archived nor published.
/// </summary>
public class BiomarkerCreateRequest : IBiomarkerRequest
{
    [Required]
    public string Name { get; set; }

    public string Description { get; set; }

    [Required]
    public string Signature { get; set; }
}

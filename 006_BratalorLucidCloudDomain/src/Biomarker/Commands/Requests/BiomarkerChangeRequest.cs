using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;

/// <summary>
/// Replaces the fields of a biomarker; a published one cannot be archived.
/// </summary>
public class BiomarkerChangeRequest : IBiomarkerRequest
{
    [Required]
    public bool Archived { get; set; }

    [Required]
    public string Name { get; set; }

    public string Description { get; set; }

    [Required]
    public string Signature { get; set; }
}

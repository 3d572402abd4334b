using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;

/// <summary>
/// Publishes or unpublishes a biomarker; an archived one cannot be published.
/// </summary>
public class BiomarkerChangePublishedRequest : IBiomarkerRequest
{
    [Required]
    public bool Published { get; set; }
}

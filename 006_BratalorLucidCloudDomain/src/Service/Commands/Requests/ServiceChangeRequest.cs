using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

/// <summary>
/// Replaces the fields of a service; a published one cannot be archived.
/// </summary>
public class ServiceChangeRequest : IServiceRequest
{
    [Required]
    public bool Archived { get; set; }

    [Required]
    public string Name { get; set; }

    public string Description { get; set; }

    [Required]
    public string Signature { get; set; }

    public IEnumerable<string> IndicationIds { get; set; }

    public IEnumerable<string> EmotionalIndicationIds { get; set; }

    public string EducationalUrl { get; set; }
}

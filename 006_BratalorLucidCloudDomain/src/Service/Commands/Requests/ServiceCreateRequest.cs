using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

/// <summary>
/// Input for creating a service; a new one is neither archived nor published.
/// </summary>
public class ServiceCreateRequest : IServiceRequest
{
    [Required]
    public string Name { get; set; }

    public string Description { get; set; }

    [Required]
    public string Signature { get; set; }

    public IEnumerable<string> IndicationIds { get; set; }

    public IEnumerable<string> EmotionalIndicationIds { get; set; }

    public string EducationalUrl { get; set; }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

/// <summary>
/// Publishes or unpublishes a service; an archived one cannot be published.
/// </summary>
public class ServiceChangePublishedRequest : IServiceRequest
{
    [Required]
    public bool Published { get; set; }
}

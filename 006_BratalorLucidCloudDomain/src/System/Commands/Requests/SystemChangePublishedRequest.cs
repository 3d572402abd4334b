using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;

/// <summary>
/// Publishes or unpublishes a system; an archived one cannot be published.
/// </summary>
public class SystemChangePublishedRequest : ISystemRequest
{
    [Required]
    public bool Published { get; set; }
}

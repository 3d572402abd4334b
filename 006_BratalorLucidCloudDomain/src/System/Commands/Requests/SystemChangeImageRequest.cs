using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;

/// <summary>
/// Sets the stored image reference of a system, once the file is stored.
/// </summary>
public class SystemChangeImageRequest : ISystemRequest
{
    [Required]
    public ImageReferenceModel Image { get; set; }
}

using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

/// <summary>
/// Sets the stored image reference of a service, once the file is stored.
/// </summary>
public class ServiceChangeImageRequest : IServiceRequest
{
    [Required]
    public ImageReferenceModel Image { get; set; }
}

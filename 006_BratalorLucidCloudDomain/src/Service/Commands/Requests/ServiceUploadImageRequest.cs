using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

/// <summary>
/// An image file to store as the service image.
/// </summary>
public class ServiceUploadImageRequest : IServiceRequest
{
    [Required]
    public FileStreamModel File { get; set; }
}

using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// An image file to store as the product image.
/// </summary>
public class DistributorProductUploadImageRequest : IDistributorProductRequest
{
    [Required]
    public FileStreamModel File { get; set; }
}

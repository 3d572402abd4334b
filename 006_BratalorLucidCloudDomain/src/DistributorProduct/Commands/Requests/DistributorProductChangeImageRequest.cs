using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// Sets the stored image reference of a product, once the file is stored.
/// </summary>
public class DistributorProductChangeImageRequest : IDistributorProductRequest
{
    [Required]
    public ImageReferenceModel Image { get; set; }
}

using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// A new image file for the product.
    /// </summary>
    public class DistributorProductUploadImageRequest : IDistributorProductRequest
    {
        [Required]
        public FileStreamModel File { get; set; }
    }
}

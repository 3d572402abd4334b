using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// Publishes or unpublishes a product; an archived one cannot be published.
/// </summary>
public class DistributorProductChangePublishedRequest : IDistributorProductRequest
{
    [Required]
    public bool Published { get; set; }
}

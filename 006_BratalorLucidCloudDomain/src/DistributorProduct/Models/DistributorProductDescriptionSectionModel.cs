namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

/// <summary>
/// One section of a product description; the id is that of its section option.
/// </summary>
public class DistributorProductDescriptionSectionModel
{
    public string Id { get; set; }

    public string Text { get; set; }
}

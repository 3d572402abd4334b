namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

/// <summary>
/// An add-on of a software product, billed as a component; Price is in the product's currency.
/// </summary>
public class SoftwareProductAddonModel
{
    public string Id { get; set; }

    public long ChargifyComponentId { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public bool IsReoccurring { get; set; }

    public bool Archived { get; set; }

    public bool IsProfessional { get; set; }

    public IEnumerable<string> PrerequisiteIds { get; set; }

    public decimal Price { get; set; }

    public bool LibraryRequired { get; set; }
}

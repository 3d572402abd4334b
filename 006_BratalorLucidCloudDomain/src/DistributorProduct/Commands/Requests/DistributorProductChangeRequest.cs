/*
 * Carries the full replacement for a product's general fields; Apply assigns each one, so an
 * omitted Description or DescriptionSections becomes null on the product, while categories,
 * regions, Published and the image stay as they are.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// Replaces the fields of a product; a published one cannot be archived.
/// </summary>
public class DistributorProductChangeRequest : IDistributorProductRequest
{
    [Required]
    public bool Archived { get; set; }

    [Required]
    public string Name { get; set; }

    public string Description { get; set; }

    public IEnumerable<DistributorProductDescriptionSectionModel> DescriptionSections { get; set; }

    [Required]
    public string Signature { get; set; }

    public IEnumerable<string> SystemIds { get; set; }

    public IEnumerable<string> IndicationIds { get; set; }

    public IEnumerable<string> EmotionalIndicationIds { get; set; }
}

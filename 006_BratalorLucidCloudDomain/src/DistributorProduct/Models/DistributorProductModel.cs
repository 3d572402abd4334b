/*
 * Carries one product as a distributor's product queries return it: its texts, the id lists that
 * tie it to other records, an image reference, and its Archived and Published flags. The query
 * handler overwrites Name, Description and each section's Text with translated text.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

/// <summary>
/// Read model of a distributor's product.
/// </summary>
public class DistributorProductModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string DistributorId { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public IEnumerable<DistributorProductDescriptionSectionModel> DescriptionSections { get; set; }

    public string Signature { get; set; }

    public IEnumerable<string> SystemIds { get; set; }

    public IEnumerable<string> IndicationIds { get; set; }

    public IEnumerable<string> EmotionalIndicationIds { get; set; }

    public IEnumerable<string> CategoryIds { get; set; }

    public IEnumerable<string> RegionIds { get; set; }

    public ImageReferenceModel Image { get; set; }

    public bool Archived { get; set; }

    public bool Published { get; set; }
}

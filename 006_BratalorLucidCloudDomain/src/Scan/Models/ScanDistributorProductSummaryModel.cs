/*
 * Product summary shown with a scan. Distributor, id and name are required, while the description,
 * description sections, indication and emotional indication ids and image may be absent, so
 * readers must allow null for them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain.Models;

using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Models;

public class ScanDistributorProductSummaryModel
{
    [Required]
    public string DistributorId { get; set; }

    [Required]
    public string Id { get; set; }

    [Required]
    public string Name { get; set; }

    public string Description { get; set; }

    public IEnumerable<DistributorProductDescriptionSectionModel> DescriptionSections { get; set; }

    public IEnumerable<string> IndicationIds { get; set; }

    public IEnumerable<string> EmotionalIndicationIds { get; set; }

    public ImageReferenceModel Image { get; set; }
}

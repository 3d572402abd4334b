/*
 * Implements IAggregateModel with Id, ETag and AggregateInfo alongside the distributor's own
 * fields, its regions and its categories.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Models;

/// <summary>
/// Read model of a distributor with its regions and product categories.
/// </summary>
public class DistributorModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string Name { get; set; }

    public string Abbreviation { get; set; }

    /// <summary>
    /// A plain string id; nothing here ties it to an entry of Regions.
    /// </summary>
    public string DefaultRegionId { get; set; }

    public IEnumerable<DistributorRegionModel> Regions { get; set; }

    public IEnumerable<DistributorCategoryModel> Categories { get; set; }

    /// <summary>
    /// Holds only the ids of description section options, not the options themselves.
    /// </summary>
    public IEnumerable<string> DescriptionSectionOptionIds { get; set; }

    public bool Archived { get; set; }

    public bool Published { get; set; }
}

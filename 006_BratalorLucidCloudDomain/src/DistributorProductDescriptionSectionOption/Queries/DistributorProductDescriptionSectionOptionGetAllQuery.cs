using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;

/// <summary>
/// The description section options, all or by id, translated when a language is given.
/// </summary>
public class DistributorProductDescriptionSectionOptionGetAllQuery
{
    public IEnumerable<string> Ids { get; set; }

    public string Language { get; set; }
}

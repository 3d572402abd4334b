using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;

/// <summary>
/// English texts by id, type or the distributor product they belong to, in pages unless Paged is false.
/// </summary>
[Identifier("EnglishTexts")]
public class EnglishTextGetAllQuery
{
    public EnglishTextGetAllQuery()
    {
        Paged = true;
    }

    public PageParametersModel PageParameters { get; set; }

    public IEnumerable<string>? Ids { get; set; }

    public IEnumerable<EnglishTextTypeEnum> Types { get; set; }

    public string DistributorId { get; set; }

    public string DistributorProductId { get; set; }

    public DateTime? TextLastModifiedDateOnOrAfter { get; set; }

    public bool Paged { get; set; }
}

using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Queries;

/// <summary>
/// Summary form of the indication list, sharing its filters.
/// </summary>
[Identifier("Indications")]
public class IndicationGetAllSummariesQuery
{
    public IndicationGetAllQuery Query { get; set; }
}

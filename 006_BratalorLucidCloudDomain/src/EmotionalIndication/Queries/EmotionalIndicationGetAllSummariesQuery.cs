using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;

/// <summary>
/// Summary form of the emotional indication list, sharing its filters.
/// </summary>
[Identifier("EmotionalIndications")]
public class EmotionalIndicationGetAllSummariesQuery
{
    public EmotionalIndicationGetAllQuery Query { get; set; }
}

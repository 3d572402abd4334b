/*
 * Identifies a month account metric by MonthId and Id, with an optional ETag. The constructors set
 * these values, and Id is sealed against further overriding.
 */
#nullable enable

using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands;

public class MonthAccountMetricIdentifier : AggregateIdentifier
{
    public MonthAccountMetricIdentifier()
    {
    }

    public MonthAccountMetricIdentifier(string monthId, string id)
    {
        MonthId = monthId;
        Id = id;
    }

    public MonthAccountMetricIdentifier(string monthId, string id, string eTag)
    {
        MonthId = monthId;
        Id = id;
        ETag = eTag;
    }

    [Identifier("MonthIds")]
    public string MonthId { get; set; } = null!;

    [Identifier("MonthAccountMetrics")]
    public override sealed string Id { get; set; } = null!;
}

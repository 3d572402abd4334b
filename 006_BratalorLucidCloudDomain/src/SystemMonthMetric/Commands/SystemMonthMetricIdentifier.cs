/*
 * Identifies one month-metric record by Id, with an optional ETag; the three constructors set
 * neither, only the Id, or both. The Id override is sealed and carries the same SystemMonthMetrics
 * identifier attribute that the queries use.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands
{
    public class SystemMonthMetricIdentifier : AggregateIdentifier
    {
        public SystemMonthMetricIdentifier()
        {
        }

        public SystemMonthMetricIdentifier(string id)
        {
            Id = id;
        }

        public SystemMonthMetricIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("SystemMonthMetrics")]
        public sealed override string Id { get; set; }
    }
}

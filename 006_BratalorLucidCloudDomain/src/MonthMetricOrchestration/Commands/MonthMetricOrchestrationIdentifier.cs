/*
 * Identifies one month metric orchestration by Id, optionally with an ETag, and the Identifier
 * attribute on the sealed Id override ties the Id to MonthMetricOrchestrations.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands
{
    public class MonthMetricOrchestrationIdentifier : AggregateIdentifier
    {
        public MonthMetricOrchestrationIdentifier()
        {
        }

        public MonthMetricOrchestrationIdentifier(string id)
        {
            this.Id = id;
        }

        /// <summary>
        /// Sets the ETag together with the Id for calls that need both.
        /// </summary>
        public MonthMetricOrchestrationIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("MonthMetricOrchestrations")]
        public sealed override string Id { get; set; }
    }
}

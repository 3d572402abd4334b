/*
 * Lists the accounts whose month records are rebuilt for the months between FirstMonth and
 * LastMonth; a null or empty list does nothing.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands.Requests
{
    public class MonthMetricOrchestrationProcessAccountsBatchRequest : IMonthMetricOrchestrationRequest
    {
        public IEnumerable<string> AccountIds { get; set; }

        public MonthModel FirstMonth { get; set; }

        public MonthModel LastMonth { get; set; }
    }
}

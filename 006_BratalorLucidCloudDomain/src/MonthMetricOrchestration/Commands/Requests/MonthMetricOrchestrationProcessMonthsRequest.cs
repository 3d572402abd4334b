/*
 * Gives the inclusive month range whose system totals are recomputed one month at a time, oldest
 * first.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands.Requests
{
    public class MonthMetricOrchestrationProcessMonthsRequest : IMonthMetricOrchestrationRequest
    {
        public MonthModel FirstMonth { get; set; }

        public MonthModel LastMonth { get; set; }
    }
}

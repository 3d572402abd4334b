/*
 * Pairs a month-metric identifier with a request of type T, limited to ISystemMonthMetricRequest
 * types, and an optional user id, and passes all three to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands
{
    public class SystemMonthMetricCommand<T> : AggregateCommand<SystemMonthMetricIdentifier, T>
        where T : ISystemMonthMetricRequest
    {
        public SystemMonthMetricCommand(SystemMonthMetricIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}

/*
 * Wraps any aggregate request with a month-metric orchestration identifier, so one command type
 * serves every such request; the base receives null as its third argument.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands
{
    public class MonthMetricOrchestrationCommand<T> : AggregateCommand<MonthMetricOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        public MonthMetricOrchestrationCommand(MonthMetricOrchestrationIdentifier identifier, T request) : base(identifier, request, null)
        {
        }
    }
}

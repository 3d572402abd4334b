/*
 * Reads monthly metric orchestration records through OrchestrationReader, returning them by id,
 * newest first by creation date, or just the newest.
 */
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.MonthMetricOrchestration;

public class MonthMetricOrchestrationReader : OrchestrationReader<MonthMetricOrchestrationIdentifier, MonthMetricOrchestrationModel>, IMonthMetricOrchestrationReader
{
    public MonthMetricOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}

/*
 * Stores monthly metric orchestration records by handing LucidStore to OrchestrationRepository
 * with this kind's identifier and model types.
 */
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.MonthMetricOrchestration;

public class MonthMetricOrchestrationRepository : OrchestrationRepository<MonthMetricOrchestrationIdentifier, MonthMetricOrchestrationModel>, IMonthMetricOrchestrationRepository
{
    public MonthMetricOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}

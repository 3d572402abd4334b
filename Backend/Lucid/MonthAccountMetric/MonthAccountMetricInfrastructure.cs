/*
 * Provides the monthly account metric repository, taking all load and save behaviour from
 * AggregateRepository over LucidStore. No request type is named for this kind.
 */
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.MonthAccountMetric;

public class MonthAccountMetricRepository : AggregateRepository<MonthAccountMetricIdentifier, MonthAccountMetricAggregate, MonthAccountMetricModel>, IMonthAccountMetricRepository
{
    public MonthAccountMetricRepository(LucidStore store)
        : base(store)
    {
    }
}

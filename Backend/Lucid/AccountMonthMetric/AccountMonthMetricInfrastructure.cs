/*
 * Connects the account month-metric aggregate to LucidStore; the repository is AggregateRepository
 * closed over the month-metric identifier, aggregate and model, with a constructor that only
 * forwards the store.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountMonthMetric;

public class AccountMonthMetricRepository : AggregateRepository<AccountMonthMetricIdentifier, AccountMonthMetricAggregate, AccountMonthMetricModel>, IAccountMonthMetricRepository
{
    public AccountMonthMetricRepository(LucidStore store)
        : base(store)
    {
    }
}

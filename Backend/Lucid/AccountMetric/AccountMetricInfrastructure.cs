/*
 * Binds the account-metric identifier, aggregate and model types to LucidStore through
 * AggregateRepository; the class adds nothing but the constructor that passes the store.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountMetric;

public class AccountMetricRepository : AggregateRepository<AccountMetricIdentifier, AccountMetricAggregate, AccountMetricModel>, IAccountMetricRepository
{
    public AccountMetricRepository(LucidStore store)
        : base(store)
    {
    }
}

using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Infrastructure;

/// <summary>
/// Loads and saves AccountMonthMetric aggregates.
/// </summary>
public interface IAccountMonthMetricRepository : IAggregateRepository<AccountMonthMetricIdentifier, AccountMonthMetricAggregate, AccountMonthMetricModel>
{
}

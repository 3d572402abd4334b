using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Infrastructure;

/// <summary>
/// Loads and saves AccountMetric aggregates.
/// </summary>
public interface IAccountMetricRepository : IAggregateRepository<AccountMetricIdentifier, AccountMetricAggregate, AccountMetricModel>
{
}

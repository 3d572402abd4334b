using Bratalor.Insights.Cloud.Domain.AccountMetric.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Infrastructure
{
    /// <summary>
    /// Loads and saves AccountMetric aggregates.
    /// </summary>
    public interface IAccountMetricRepository : IAggregateRepository<AccountMetricIdentifier, AccountMetricAggregate, AccountMetricModel>
    {
    }
}

using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Infrastructure
{
    /// <summary>
    /// Loads and saves subscription insights import aggregates.
    /// </summary>
    public interface ISubscriptionInsightsImportRepository : IAggregateRepository<SubscriptionInsightsImportIdentifier, SubscriptionInsightsImportAggregate, SubscriptionInsightsImportModel>
    {
    }
}

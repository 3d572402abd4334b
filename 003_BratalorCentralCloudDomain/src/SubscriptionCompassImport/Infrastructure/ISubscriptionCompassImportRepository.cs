using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Infrastructure
{
    /// <summary>
    /// Loads and saves subscription compass import aggregates.
    /// </summary>
    public interface ISubscriptionCompassImportRepository : IAggregateRepository<SubscriptionCompassImportIdentifier, SubscriptionCompassImportAggregate, SubscriptionCompassImportModel>
    {
        /// <summary>
        /// The imports of one subscription.
        /// </summary>
        Task<IEnumerable<SubscriptionCompassImportModel>> GetByCustomerIdAsync(string subscriptionId, CancellationToken cancellationToken = default);
    }
}

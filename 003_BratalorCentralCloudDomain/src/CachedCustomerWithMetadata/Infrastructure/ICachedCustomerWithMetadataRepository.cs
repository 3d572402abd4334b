using Bratalor.Central.Cloud.Domain.CachedAggregate.Infrastructure;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Aggregate;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Commands;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Infrastructure
{
    /// <summary>
    /// Loads and saves cached customers with metadata.
    /// </summary>
    public interface ICachedCustomerWithMetadataRepository : ICachedAggregateRepository<CachedCustomerWithMetadataIdentifier, CachedCustomerWithMetadataAggregate, CachedCustomerWithMetadataModel, CustomerWithMetadataModel>
    {
    }
}

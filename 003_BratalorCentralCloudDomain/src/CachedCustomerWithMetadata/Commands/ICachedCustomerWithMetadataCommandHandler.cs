using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Commands
{
    /// <summary>
    /// Adds, changes and refreshes cached customers with metadata.
    /// </summary>
    public interface ICachedCustomerWithMetadataCommandHandler : ICachedAggregateCommandHandler<CachedCustomerWithMetadataIdentifier, CachedCustomerWithMetadataModel, CustomerWithMetadataModel>
    {
    }
}

/*
 * Cached-aggregate model whose payload is a customer with metadata; CacheCustomerAsync compares
 * its Model with the live customer.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;

public class CachedCustomerWithMetadataModel : CachedAggregateModel<CustomerWithMetadataModel>, IAggregateModel
{
}

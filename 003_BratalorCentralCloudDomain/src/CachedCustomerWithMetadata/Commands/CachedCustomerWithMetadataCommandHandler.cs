/*
 * Command handler for cached customers with metadata, built on the generic cached-aggregate
 * handler. It supplies the repository and a loader delegate that reads the live customer with
 * metadata by id through the customer query handler.
 */
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Commands;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Aggregate;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Infrastructure;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Commands;

public class CachedCustomerWithMetadataCommandHandler : CachedAggregateCommandHandler<CachedCustomerWithMetadataIdentifier, CachedCustomerWithMetadataAggregate, CachedCustomerWithMetadataModel, CustomerWithMetadataModel>, ICachedCustomerWithMetadataCommandHandler
{
    public CachedCustomerWithMetadataCommandHandler(
        // @formatter:wrap_chained_method_calls chop_always
    ICachedCustomerWithMetadataRepository repository,
    ICustomerQueryHandler customerQueryHandler
        // @formatter:wrap_chained_method_calls restore
    ) : base(repository, async (id, cancellationToken) =>
        {
            // The delegate receives the id and cancellation token from the base handler and
            // returns the customer query's result unchanged.
            return await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery { Id = id }, cancellationToken).ConfigureAwait(false);
        })
    {
    }
}

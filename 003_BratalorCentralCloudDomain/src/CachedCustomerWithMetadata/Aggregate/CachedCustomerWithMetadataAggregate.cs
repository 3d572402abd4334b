/*
 * Cached aggregate for customers with metadata, storing a CustomerWithMetadataModel through the
 * shared cached-aggregate base. Its Id maps to the CachedCustomerWithMetadatas collection. Public
 * construction needs an identifier plus an add request, which is what CacheCustomerAsync builds
 * when no cached copy exists.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Aggregate;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Commands;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Aggregate;

public class CachedCustomerWithMetadataAggregate : CachedAggregateAggregate<CustomerWithMetadataModel>
{
    /// <summary>
    /// The parameterless constructor is private, so outside code cannot create an empty instance.
    /// </summary>
    private CachedCustomerWithMetadataAggregate()
    {
    }

    [Identifier("CachedCustomerWithMetadatas")]
    public sealed override string? Id { get; set; }
    
    public CachedCustomerWithMetadataAggregate(
        // @formatter:wrap_chained_method_calls chop_always
        CachedCustomerWithMetadataIdentifier identifier,
        CachedAggregateAddRequest<CustomerWithMetadataModel> request
        // @formatter:wrap_chained_method_calls restore
    ) : base(identifier, request)
    {
    }
}

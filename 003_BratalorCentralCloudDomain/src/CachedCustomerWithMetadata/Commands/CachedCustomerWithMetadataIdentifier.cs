/*
 * Identifies a cached customer with metadata by id and an optional ETag, bound to the
 * CachedCustomerWithMetadatas collection; CacheCustomerAsync builds it from the customer's id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Commands;

public class CachedCustomerWithMetadataIdentifier : AggregateIdentifier
{
    [Identifier("CachedCustomerWithMetadatas")]
    public sealed override string? Id { get; set; }

    public CachedCustomerWithMetadataIdentifier()
    {
    }

    public CachedCustomerWithMetadataIdentifier(string id)
    {
        Id = id;
    }
    
    public CachedCustomerWithMetadataIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }
}

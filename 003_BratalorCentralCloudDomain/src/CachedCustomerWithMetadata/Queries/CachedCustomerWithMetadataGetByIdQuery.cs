/*
 * Requests one cached customer with metadata by id, bound to its collection.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;

public class CachedCustomerWithMetadataGetByIdQuery
{
    [Identifier("CachedCustomerWithMetadatas")]
    public string? Id { get; set; }
}

/*
 * Names one product by distributor id and product id; the create handler fills Id after generating
 * it, while the change paths require the inherited ETag to be set.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;

/// <summary>
/// Identifies one DistributorProduct; the ETag is optional and inherited.
/// </summary>
public class DistributorProductIdentifier : AggregateIdentifier
{
    public DistributorProductIdentifier()
    {
    }

    public DistributorProductIdentifier(string distributorId, string id)
    {
        DistributorId = distributorId;
        Id = id;
    }

    public DistributorProductIdentifier(string distributorId, string id, string eTag)
    {
        DistributorId = distributorId;
        Id = id;
        ETag = eTag;
    }

    [Identifier("Distributors")]
    public string DistributorId { get; set; }

    /// <summary>
    /// Sealed, so subclasses cannot replace the id property.
    /// </summary>
    [Identifier("DistributorProducts")]
    public sealed override string Id { get; set; }
}

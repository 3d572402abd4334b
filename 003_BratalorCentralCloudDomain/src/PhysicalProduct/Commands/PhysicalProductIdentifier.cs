/*
 * Identifies a physical product by an Id, and optionally an ETag, which the handler requires for
 * every command that changes an existing product.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands
{
  public class PhysicalProductIdentifier : AggregateIdentifier
  {
    public PhysicalProductIdentifier()
      : base()
    {
    }

    public PhysicalProductIdentifier(string id)
      : base()
    {
      this.Id = id;
    }

    public PhysicalProductIdentifier(string id, string eTag)
      : base()
    {
      this.Id = id;
      this.ETag = eTag;
    }

    /// <summary>
    /// The URI-friendly identifier
    /// </summary>
    [Identifier("PhysicalProducts")]
    public sealed override string Id { get; set; }
  }
}

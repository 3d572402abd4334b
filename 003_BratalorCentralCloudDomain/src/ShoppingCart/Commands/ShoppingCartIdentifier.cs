/*
 * Names one shopping cart by Id, with an optional ETag set by the two-argument constructor.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands
{
    public class ShoppingCartIdentifier : AggregateIdentifier
    {
        public ShoppingCartIdentifier()
        {
        }

        public ShoppingCartIdentifier(string id)
        {
            Id = id;
        }

        public ShoppingCartIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Uses the same Identifier attribute value as the aggregate's Id. Sealing the override
        /// stops subclasses from changing it.
        /// </summary>
        [Identifier("ShoppingCarts")]
        public sealed override string Id { get; set; }
    }
}

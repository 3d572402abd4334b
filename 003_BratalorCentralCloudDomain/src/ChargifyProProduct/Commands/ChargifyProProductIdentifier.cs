/*
 * Identifies a Chargify Pro product by Id and optional ETag; the three constructors set neither,
 * only the Id, or both, and Id is sealed and tagged ChargifyProProducts.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands
{
    public class ChargifyProProductIdentifier : AggregateIdentifier
    {
        public ChargifyProProductIdentifier() { }

        public ChargifyProProductIdentifier(string id)
        {
            Id = id;
        }

        public ChargifyProProductIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("ChargifyProProducts")]
        public sealed override string Id { get; set; }

    }
}

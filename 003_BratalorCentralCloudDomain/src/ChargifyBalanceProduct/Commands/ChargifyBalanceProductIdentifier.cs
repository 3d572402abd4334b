/*
 * Identifies one balance product by Id, with an optional ETag. The constructors cover an empty
 * instance, an id alone, and an id plus ETag. Id is sealed and carries the ChargifyBalanceProducts
 * identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands
{
    public class ChargifyBalanceProductIdentifier : AggregateIdentifier
    {

        public ChargifyBalanceProductIdentifier()
        { }

        public ChargifyBalanceProductIdentifier(string id)
        {
            this.Id = id;
        }
        public ChargifyBalanceProductIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("ChargifyBalanceProducts")]
        public sealed override string Id { get; set; }
    }
}

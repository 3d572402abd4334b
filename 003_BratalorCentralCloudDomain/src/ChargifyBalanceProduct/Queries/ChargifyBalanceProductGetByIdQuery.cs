/*
 * Looks up one balance product by Id; the handler passes it straight to the reader.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries
{
    public class ChargifyBalanceProductGetByIdQuery
    {
        [Identifier("ChargifyBalanceProducts")]
        public string Id { get; set; }
    }
}

using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries
{
    /// <summary>
    /// Looks up one link by its id, the pro product id.
    /// </summary>
    public class ChargifyProProductGetByIdQuery
    {
        [Identifier("ChargifyProProducts")]
        public string Id { get; set; }
    }
}

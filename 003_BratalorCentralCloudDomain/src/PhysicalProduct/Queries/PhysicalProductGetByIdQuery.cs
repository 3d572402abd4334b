/*
 * Carries the id of one physical product, tagged with the PhysicalProducts identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries
{
    public class PhysicalProductGetByIdQuery
    {
        [Identifier("PhysicalProducts")]
        public string Id { get; set; }
    }
}

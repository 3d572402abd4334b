/*
 * Asks for a single promotion by its required Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Promotion.Queries
{
    public class PromotionGetByIdQuery
    {
        [Identifier("Promotions")]
        public string Id { get; set; }
    }
}

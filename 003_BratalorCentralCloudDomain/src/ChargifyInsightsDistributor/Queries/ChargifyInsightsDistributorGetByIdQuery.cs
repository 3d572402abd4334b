/*
 * Asks for one mapped record by its id, which carries the same identifier attribute as the
 * aggregate identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries
{
    public class ChargifyInsightsDistributorGetByIdQuery
    {
        [Identifier("ChargifyInsightsDistributors")]
        public string Id { get; set; }
    }
}

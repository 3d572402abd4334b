/*
 * Carries the parameters for reading a distributor's events: the Id, optional page parameters, and
 * an OrderReversed flag that the constructor starts at false.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Queries
{
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    [Identifier("Events")]
    public class DistributorGetAllEventsQuery
    {
        public DistributorGetAllEventsQuery()
        {
            OrderReversed = false;
        }

        [Identifier("Distributors")]
        public string Id { get; set; }
        public PageParametersModel PageParameters { get; set; }
        public bool OrderReversed { get; set; }
    }
}

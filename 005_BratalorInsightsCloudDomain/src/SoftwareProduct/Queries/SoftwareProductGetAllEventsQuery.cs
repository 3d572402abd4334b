/*
 * Carries the parameters for listing a software product's events: the product Id, optional page
 * parameters and an OrderReversed flag, which the constructor sets to false.
 */
namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries
{
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    [Identifier("Events")]
    public class SoftwareProductGetAllEventsQuery
    {
        public SoftwareProductGetAllEventsQuery()
        {
            this.OrderReversed = false;
        }

        [Identifier("SoftwareProducts")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }
    }
}

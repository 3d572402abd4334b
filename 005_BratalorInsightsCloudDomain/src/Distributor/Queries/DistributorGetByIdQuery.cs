/*
 * Carries a distributor Id and an optional Language for reading one distributor.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class DistributorGetByIdQuery
    {
        [Identifier("Distributors")]
        public string Id { get; set; }
        public string Language { get; set; }
    }
}

using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    /// <summary>
    /// A request to get the CSV file for a distributor's products
    /// </summary>
    public class DistributorProductGetCsvQuery
    {
        /// <summary>
        /// The distributor for whom to get the CSV file from.
        /// </summary>
        [Identifier("Distributors")] 
        public string DistributorId { get; set; }
    }
}

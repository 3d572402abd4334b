using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for the purchase url options of a distributor.
    /// </summary>
    public class DistributorChangePurchaseUrlOptionsRequest : IDistributorRequest
    {
        /// <summary>
        /// Options for purchase url.
        /// </summary>
        public DistributorPurchaseUrlOptionsModel PurchaseUrlOptions { get; set; }
    }
}

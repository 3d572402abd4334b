using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Replaces the purchase options of the product.
    /// </summary>
    public class DistributorProductChangePurchaseOptionsRequest : IDistributorProductRequest
    {
        public IEnumerable<DistributorProductPurchaseOptionModel> PurchaseOptions { get; set; }
    }
}

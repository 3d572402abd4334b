using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// JALREZA request for a shopping cart url.
    /// </summary>
    public class DistributorJalrezaCreateShoppingCartUrlRequest : IDistributorRequest
    {
        /// <summary>
        /// Products to add to the <see cref="DistributorShoppingCartUrlModel"/>.
        /// </summary>
        public IEnumerable<DistributorJalrezaShoppingCartProductModel> Products { get; set; }

        /// <summary>
        /// The person buying the product.
        /// </summary>
        [Required]
        public string AccountId { get; set; }

        /// <summary>
        /// The distributor they bought it from
        /// </summary>
        [Required]
        public string ClientId { get; set; }
    }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Queries
{
    /// <summary>
    /// Represents the query message to get all shipping methods
    /// </summary>
    public class ShippingMethodGetAllQuery
    {
        public ShippingMethodGetAllQuery()
        {
            // Pick-up methods are left out unless asked for.
            IncludePickUp = false;
        }
        /// <summary>
        /// If including pick up for the cart to ship to.
        /// </summary>
        public bool IncludePickUp { get; set; }
        /// <summary>
        /// The shipping address country.
        /// </summary>
        public string Country { get; set; }
        /// <summary>
        /// Flag true if you are trying to get shipping methods for the Shopping cart, else it is not required or used.
        /// </summary>
        public bool? ShoppingCart { get; set; }
        /// <summary>
        /// Flag true if you are trying to get shipping methods for the Registration, else it is not required or used.
        /// </summary>
        public bool? Registration { get; set; }
        /// <summary>
        /// The currency to use into order to validate if the product currency and the currency are the same one to fetch, else it is not required or used.
        /// </summary>
        public string Currency { get; set; }
    }
}

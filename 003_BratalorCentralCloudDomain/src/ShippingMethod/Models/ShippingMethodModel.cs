/*
 * A priced shipping method: the configuration fields plus the component id, price point id, name
 * and price taken from a billing price point.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Models
{
	public class ShippingMethodModel
	{
		/// <summary>
		/// The flags start false, so a model built without setting them is not offered for shopping
		/// cart, registration or pick-up.
		/// </summary>
		public ShippingMethodModel()
		{
			ShoppingCart = false;
			Registration = false;
			PickUp = false;
		}

		#region Public Properties
		
		[Required]
		public string Id { get; set; }
		/// <summary>
		/// On long, decimal, int and bool properties, [Required] can never fail, because these
		/// value types have no null. Only the string properties are checked in practice.
		/// </summary>
		[Required]
		public long ChargifyComponentId { get; set; }
		[Required]
		public long ChargifyPricePointId { get; set; }
		[Required]
		public string Name { get; set; }
		[Required]
		public decimal Price { get; set; }
		[Required]
		public int MinimumDays { get; set; }
		[Required]
		public int MaximumDays { get; set; }
		public IEnumerable<string> Countries { get; set; }
		public IEnumerable<string> ExcludedCountries { get; set; }
		public string Carrier { get; set; }
		public string CarrierMethod { get; set; }
		public bool ShoppingCart { get; set; }
		public bool Registration { get; set; }
		public bool PickUp { get; set; }

		#endregion
	}
}

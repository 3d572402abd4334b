/*
 * A reduced view of ShippingMethodModel that keeps ids, name, price, delivery day range and the
 * pick-up flag. Map fills it.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Models
{
	public class ShippingMethodSummaryModel
	{
		/// <summary>
		/// Setting PickUp to false matches the default. As a bool, PickUp always satisfies its
		/// [Required] attribute.
		/// </summary>
		public ShippingMethodSummaryModel()
		{
			PickUp = false;
		}

		#region Public Properties

		[Required]
		public string Id { get; set; }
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
		[Required]
		public bool PickUp { get; set; }

		#endregion
	}
}

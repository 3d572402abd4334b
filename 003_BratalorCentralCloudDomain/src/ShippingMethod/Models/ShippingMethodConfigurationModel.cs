/*
 * Holds the stored settings of one shipping method. Its Id is matched against a price point's
 * Handle, and the fields are then copied into a ShippingMethodModel together with the price data.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Models
{
	public class ShippingMethodConfigurationModel
	{
		/// <summary>
		/// The three flags start false, which equals their default values.
		/// </summary>
		public ShippingMethodConfigurationModel()
		{
			ShoppingCart = false;
			Registration = false;
			PickUp = false;
		}

		#region Public Properties

		/// <summary>
		/// [Required] rejects only a null or empty Id. MinimumDays and MaximumDays are value types,
		/// so the attribute always passes for them.
		/// </summary>
		[Required]
		public string Id { get; set; }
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

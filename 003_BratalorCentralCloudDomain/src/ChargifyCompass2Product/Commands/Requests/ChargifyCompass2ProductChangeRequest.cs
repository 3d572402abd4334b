/*
 * Carries the new name and archived flag for changing an existing Chargify Compass 2 product
 * record.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests
{
	public class ChargifyCompass2ProductChangeRequest : IChargifyCompass2ProductRequest
	{
		[Required]
		public string Name { get; set; }
		public bool Archived { get; set; }
	}
}

/*
 * Carries the name for a new Chargify Compass 2 product; the handler rejects blank names.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests
{
	public class ChargifyCompass2ProductAddRequest : IChargifyCompass2ProductRequest
	{
		[Required]
		public string Name { get; set; }
	}
}

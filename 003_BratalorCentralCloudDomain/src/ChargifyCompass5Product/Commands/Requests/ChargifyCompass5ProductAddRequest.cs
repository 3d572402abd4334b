/*
 * Request to add a product; only Name is supplied, as the id comes with the command identifier.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests
{
	using ZettaVision.CloudCore.Domain.Requests;
	using System.ComponentModel.DataAnnotations;

	public class ChargifyCompass5ProductAddRequest : IChargifyCompass5ProductRequest
	{
		[Required]
		public string Name { get; set; }
	}
}

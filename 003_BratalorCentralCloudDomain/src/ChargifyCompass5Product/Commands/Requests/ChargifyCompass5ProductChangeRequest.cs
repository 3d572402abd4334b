/*
 * Request to rename a product and set its Archived flag; the handler rejects it when Name is
 * missing.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests
{
	using ZettaVision.CloudCore.Domain.Requests;
	using System.ComponentModel.DataAnnotations;

	public class ChargifyCompass5ProductChangeRequest : IChargifyCompass5ProductRequest
	{
		[Required]
		public string Name { get; set; }

		public bool Archived { get; set; }
	}
}

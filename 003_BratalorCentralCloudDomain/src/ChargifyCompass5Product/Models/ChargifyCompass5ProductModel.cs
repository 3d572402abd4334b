/*
 * Read model of a Compass 5 product, returned by queries and by repository writes. Aliases may be
 * null, and the name checks treat names and aliases alike.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models
{
	using ZettaVision.CloudCore.Domain.Models;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;

	public class ChargifyCompass5ProductModel : IAggregateModel
	{
		public string Id { get; set; }

		public string ETag { get; set; }

		public AggregateInfoModel AggregateInfo { get; set; }

		[Required]
		public string Name { get; set; }

		public IEnumerable<string> Aliases { get; set; }

		public bool Archived { get; set; }
	}
}

/*
 * Holds one stored Chargify Compass 2 product as returned by reads and writes: id, ETag, aggregate
 * info, name, optional aliases and archived flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models
{
	public class ChargifyCompass2ProductModel : IAggregateModel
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

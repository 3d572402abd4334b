/*
 * Holds a distributor id and a library id for a get-all query. Only DistributorId carries an
 * Identifier attribute, which names "Distributors".
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models.Paging;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
	public class DistributorProductBratalorProLibraryGetAllQuery
	{
		[Identifier("Distributors")]
		public String DistributorId { get; set; }

		public String LibraryId { get; set; }
	}
}

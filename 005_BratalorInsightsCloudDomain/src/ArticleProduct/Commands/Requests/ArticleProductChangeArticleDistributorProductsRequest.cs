/*
 * Gives the full set of distributor products an article should end up linked to. Each ProductIds
 * entry must be written as "distributorId.productId".
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;
using ZettaVision.CloudCore.Domain.Validators;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests
{
	public class ArticleProductChangeArticleDistributorProductsRequest : IArticleProductRequest, IAggregateRequest
	{
		#region Properties

		[Required]
		public string ArticleId { get; set; }

		[Required]
		public IEnumerable<string> ProductIds { get; set; }

		#endregion
	}
}

/*
 * Gives the full set of articles one distributor product should end up linked to. ArticleIds is
 * not required, and a null value makes the handler remove every existing link.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;
using ZettaVision.CloudCore.Domain.Validators;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests
{
	public class ArticleProductChangeDistributorProductArticlesRequest : IArticleProductRequest, IAggregateRequest
	{
		#region Properties

		[Required]
		public string DistributorId { get; set; }

		[Required]
		public string ProductId { get; set; }

		public IEnumerable<string> ArticleIds { get; set; }

		#endregion
	}
}

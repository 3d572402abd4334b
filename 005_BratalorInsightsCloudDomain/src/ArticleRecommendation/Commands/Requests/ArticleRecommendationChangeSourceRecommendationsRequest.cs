/*
 * Request for replacing the recommendations of one client and source with a new list.
 * SourceRecommendations may be null or empty, which makes the handler delete stored items and add
 * none.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests
{
	public class ArticleRecommendationChangeSourceRecommendationsRequest : IArticleRecommendationRequest, IAggregateRequest
	{
		[Required]
		public string ClientId { get; set; }
		
		[Required]
		public ArticleRecommendationSourceModel Source { get; set; }
		/// <summary>
		/// Each entry supplies an article and reason; client and source come from this request.
		/// </summary>
		public IEnumerable<ArticleSourceRecommendationModel> SourceRecommendations { get; set; }
	}
}

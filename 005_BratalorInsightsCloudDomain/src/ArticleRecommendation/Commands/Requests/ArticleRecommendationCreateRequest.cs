/*
 * Request for creating one article recommendation. All four properties carry Required, and the
 * command handler separately validates client id, article id, reason id and source id.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests
{
	/// <summary>
	/// Article Recommendation create request
	/// </summary>
	public class ArticleRecommendationCreateRequest : IArticleRecommendationRequest, IAggregateRequest
	{
		[Required]
		public string ClientId { get; set; }
		
		[Required]
		public string ArticleId { get; set; }
		
		[Required]
		public ArticleRecommendationReasonModel Reason { get; set; }
		
		/// <summary>
		/// The source's LastModifiedDate is stored with the recommendation and later compared
		/// during sync.
		/// </summary>
		[Required]
		public ArticleRecommendationSourceModel Source { get; set; }
		
	}
}

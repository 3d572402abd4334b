using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models
{
	/// <summary>
	/// Article Recommendation orchestration aggregate model
	/// </summary>
	public class ArticleRecommendationOrchestrationModel : OrchestrationModel
	{
		/// <summary>
		/// Input
		/// </summary>
		[Required]
		public ArticleRecommendationOrchestrationInputModel Input { get; set; }

		/// <summary>
		/// Progress
		/// </summary>
		public ArticleRecommendationOrchestrationProgressModel Progress { get; set; }
	}
}

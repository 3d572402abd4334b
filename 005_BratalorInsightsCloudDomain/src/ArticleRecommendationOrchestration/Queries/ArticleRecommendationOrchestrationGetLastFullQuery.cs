using System;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Queries
{
	/// <summary>
	/// Article Recommendation orchestration last query
	/// </summary>
	public class ArticleRecommendationOrchestrationGetLastFullQuery
	{
		/// <summary>
		/// When null, runs are searched without a lower time bound.
		/// </summary>
		public DateTime? CreatedAfter { get; set; }
	}
}

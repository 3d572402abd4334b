/*
 * Input for an orchestration run: the Full flag and optional account ids.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models
{
	public class ArticleRecommendationOrchestrationInputModel
	{
		public ArticleRecommendationOrchestrationInputModel()
		{
			// Runs are not full unless a caller sets Full.
			Full = false;
		}

		public bool Full { get; set; }
		public IEnumerable<string> AccountIds { get; set; }
	}
}

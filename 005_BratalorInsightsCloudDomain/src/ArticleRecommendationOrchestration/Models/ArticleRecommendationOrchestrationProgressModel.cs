/*
 * Counters reported during an orchestration run: recommendations added and removed, accounts seen
 * and skipped, plus the run date. The four counters start at zero.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models
{
	/// <summary>
	/// Article recommendation batch result
	/// </summary>
	public class ArticleRecommendationOrchestrationProgressModel
	{
		public ArticleRecommendationOrchestrationProgressModel()
		{
			AddedRecommendations = 0;
			RemovedRecommendations = 0;
			TotalAccounts = 0;
			SkippedAccounts = 0;
		}

		[Required]
		public int AddedRecommendations { get; set; }
		[Required]
		public int RemovedRecommendations { get; set; }
		[Required]
		public int TotalAccounts { get; set; }
		[Required]
		public int SkippedAccounts { get; set; }
		/// <summary>
		/// RunDate gets no initial value and stays DateTime.MinValue unless set.
		/// </summary>
		public DateTime RunDate { get; set; }
	}
}

/*
 * Totals for one recommendation batch run. The constructor sets all four counters to zero.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Models
{
	/// <summary>
	/// Article recommendation batch result
	/// </summary>
	public class ArticleRecommendationOrchestrationBatchResultModel
	{
		/// <summary>
		/// These assignments repeat the int default of zero.
		/// </summary>
		public ArticleRecommendationOrchestrationBatchResultModel()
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
	}
}

/*
 * Result of one processing step, counting how many tags were updated, starting at zero.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models
{
    public class ArticleTagCountOrchestrationProcessResultModel
    {
        public ArticleTagCountOrchestrationProcessResultModel()
        {
            Updated = 0;
        }

        [Required]
        public int Updated { get; set; }
    }
}

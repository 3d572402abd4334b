/*
 * Input for creating a tag count orchestration, where FullScan is false unless set.
 */
namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models
{
    public class ArticleTagCountOrchestrationCreateInputModel
    {
        public ArticleTagCountOrchestrationCreateInputModel()
        {
            FullScan = false;
        }

        public bool FullScan { get; set; }
    }
}

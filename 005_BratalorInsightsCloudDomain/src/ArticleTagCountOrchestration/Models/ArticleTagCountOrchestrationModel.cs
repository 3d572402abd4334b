/*
 * A tag count orchestration record that extends the shared orchestration model with a required
 * input and a progress entry that may be absent.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models
{
    public class ArticleTagCountOrchestrationModel : OrchestrationModel
    {
        [Required]
        public ArticleTagCountOrchestrationInputModel Input { get; set; }

        public ArticleTagCountOrchestrationProgressModel Progress { get; set; }
    }
}

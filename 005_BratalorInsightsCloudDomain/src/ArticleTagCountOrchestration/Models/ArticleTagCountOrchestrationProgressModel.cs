/*
 * Running progress of a tag count orchestration: the number of tags updated so far, starting at
 * zero, and the date of the run.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models
{
    public class ArticleTagCountOrchestrationProgressModel
    {
        public ArticleTagCountOrchestrationProgressModel()
        {
            Updated = 0;
        }

        [Required]
        public int Updated { get; set; }

        public DateTime RunDate { get; set; }
    }
}

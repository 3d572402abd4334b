/*
 * Orchestration input holding an optional cutoff time, which is null when none is given.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Models
{
    public class ArticleTagCountOrchestrationInputModel
    {
        public DateTime? Cutoff { get; set; }
    }
}

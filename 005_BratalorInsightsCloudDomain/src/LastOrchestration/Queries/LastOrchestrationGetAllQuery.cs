/*
 * Carries one optional PastWarningThreshold flag; null leaves it unset.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestration.Queries
{
    public class LastOrchestrationGetAllQuery
    {
        public Boolean? PastWarningThreshold { get; set; }
    }
}

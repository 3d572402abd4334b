/*
 * Names the run whose report status is asked for; the handler answers by whether its results
 * exist.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries
{
    public class AdvancedFoodProgramRunGetHasReportQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("AdvancedFoodRuns")]
        public string Id { get; set; }
    }
}

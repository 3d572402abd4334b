/*
 * Identifies the run whose report is built, plus the language passed on when food names are looked
 * up as virtual items.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries
{
    public class AdvancedFoodProgramRunGetReportQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("AdvancedFoodProgramRuns")]
        public string Id { get; set; }
        public string Language { get; set; }
    }
}

/*
 * Identifies one run by account id and run id; the handler checks both with the required-string
 * validator before reading.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries
{
    public class AdvancedFoodProgramRunGetByIdQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("AdvancedFoodProgramRuns")]
        public string Id { get; set; }
    }
}

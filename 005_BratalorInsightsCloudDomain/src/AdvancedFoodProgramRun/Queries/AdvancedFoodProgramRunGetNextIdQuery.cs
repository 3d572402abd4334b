/*
 * Requests the next run id for a given client of an account; both ids are marked required for
 * validation.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries
{
    [Identifier("AdvancedFoodProgramRuns")]
    public class AdvancedFoodProgramRunGetNextIdQuery
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ClientId { get; set; }
    }
}

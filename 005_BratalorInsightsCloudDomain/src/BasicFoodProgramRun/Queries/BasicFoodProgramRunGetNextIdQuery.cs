/*
 * Asks for the next run id for a client within an account; both ids are marked as required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries
{
    [Identifier(EntityNames.BasicFoodProgramRuns)]
    public class BasicFoodProgramRunGetNextIdQuery
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ClientId { get; set; }
    }
}

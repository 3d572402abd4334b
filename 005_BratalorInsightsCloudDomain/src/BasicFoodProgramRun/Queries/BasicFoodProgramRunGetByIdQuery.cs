/*
 * Identifies one basic food program run within an account. The handler requires both strings
 * before it reads anything.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries
{
    public class BasicFoodProgramRunGetByIdQuery
    {
        [Identifier(EntityNames.Accounts)]
        public string AccountId { get; set; }

        [Identifier(EntityNames.BasicFoodProgramRuns)]
        public string Id { get; set; }
    }
}

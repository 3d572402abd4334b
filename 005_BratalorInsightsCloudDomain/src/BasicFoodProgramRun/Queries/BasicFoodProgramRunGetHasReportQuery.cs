/*
 * Names one run within an account and asks only whether its results, and so a report, exist.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries
{
    public class BasicFoodProgramRunGetHasReportQuery
    {
        [Identifier(EntityNames.Accounts)]
        public string AccountId { get; set; }

        [Identifier(EntityNames.BasicFoodRuns)]
        public string Id { get; set; }
    }
}

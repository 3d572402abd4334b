/*
 * Names one run for a report. Language is passed through to the virtual item query that supplies
 * the food names.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries
{
    public class BasicFoodProgramRunGetReportQuery
    {
        public string Language { get; set; }

        [Identifier(EntityNames.Accounts)]
        public string AccountId { get; set; }

        [Identifier(EntityNames.BasicFoodProgramRuns)]
        public string Id { get; set; }
    }
}

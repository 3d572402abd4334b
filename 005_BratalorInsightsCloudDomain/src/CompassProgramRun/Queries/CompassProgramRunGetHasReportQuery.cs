/*
 * Input asking whether one Compass program run, named by account id and run id, has a report.
 */
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries
{
    public class CompassProgramRunGetHasReportQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("CompassProgramRuns")]
        public string Id { get; set; }
    }
}

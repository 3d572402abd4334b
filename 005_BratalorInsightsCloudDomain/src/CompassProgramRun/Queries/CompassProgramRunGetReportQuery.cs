/*
 * Input for fetching one Compass program run's report, named by account id and run id.
 */
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries
{
    public class CompassProgramRunGetReportQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("CompassProgramRuns")]
        public string Id { get; set; }

        /// <summary>
        /// Has no validation attribute, so validation passes without it.
        /// </summary>
        public string Language { get; set; }
    }
}

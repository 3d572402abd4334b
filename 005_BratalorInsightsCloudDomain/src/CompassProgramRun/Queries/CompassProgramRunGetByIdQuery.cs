/*
 * Input naming a single Compass program run by its account id and its own id.
 */
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries
{
    public class CompassProgramRunGetByIdQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("CompassProgramRuns")]
        public string Id { get; set; }
    }
}

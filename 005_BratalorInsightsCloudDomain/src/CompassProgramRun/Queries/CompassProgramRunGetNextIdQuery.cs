/*
 * Input for obtaining the next Compass program run id; both the account id and the client id must
 * be non-empty to pass validation.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries
{
    [Identifier("CompassProgramRuns")]
    public class CompassProgramRunGetNextIdQuery
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ClientId { get; set; }
    }
}

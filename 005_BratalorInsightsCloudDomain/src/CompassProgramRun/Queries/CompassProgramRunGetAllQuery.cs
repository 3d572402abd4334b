/*
 * Input for listing one account's Compass program runs, one page at a time.
 */
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries
{
    [Identifier("CompassProgramRuns")]
    public class CompassProgramRunGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Data annotations validation rejects a null or empty account id.
        /// </summary>
        [Required]
        public string AccountId { get; set; }
    }
}

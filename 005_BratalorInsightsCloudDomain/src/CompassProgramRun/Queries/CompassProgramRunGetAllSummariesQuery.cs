/*
 * Input for a paged listing of one account's Compass program run summaries, with an optional blob
 * modification date.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries
{
    public class CompassProgramRunGetAllSummariesQuery
    {
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Required, so validation rejects a missing account.
        /// </summary>
        [Required]
        public string AccountId { get; set; }
        
        public DateTime? BlobModifiedOnOrAfter { get; set; }
    }
}

/*
 * Holds one Insights account import as the reader returns it. The query handler passes every model
 * through the property calculator before giving it to a caller.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models
{
    /// <summary>
    /// Read model of an Insights account import; Duration, LockExpiration and Locked are derived values.
    /// </summary>
    public class InsightsAccountImportModel : IAggregateModel
    {
        [Required] public string Id { get; set; }
        public string ETag { get; set; }
        [Required] public AggregateInfoModel AggregateInfo { get; set; }
        [Required] public ProcessStatusEnum Status { get; set; }
        [Required] public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// This is filled, along with LockExpiration and Locked, by the property calculator that
        /// the query handler runs on each model it returns.
        /// </summary>
        [Required] public TimeSpan Duration { get; set; }
        public DateTime? LockExpiration { get; set; }
        [Required] public bool Locked { get; set; }
    }
}

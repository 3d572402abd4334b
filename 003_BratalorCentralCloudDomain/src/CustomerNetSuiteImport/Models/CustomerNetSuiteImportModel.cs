using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models
{
    /// <summary>
    ///     Response information for a Customer NetSuite Import.
    /// </summary>
    public class CustomerNetSuiteImportModel : IAggregateModel
    {
        /// <summary>
        ///     Id of the model.
        /// </summary>
        [Required] public string Id { get; set; }
        /// <summary>
        /// A specific tag associated with a version of this entity usually is updated by the system.
        /// </summary>
        public string ETag { get; set; }
        /// <summary>
        ///     Basic Internal Aggregate Info.
        /// </summary>
        [Required] public AggregateInfoModel AggregateInfo { get; set; }
        /// <summary>
        ///     Date that the Customer was last modified.
        /// </summary>
        [Required] public DateTime CustomerLastModifiedDate { get; set; }
        /// <summary>
        ///     Id of the NetSuite Customer this was sync'ed to.
        /// </summary>
        public string NetSuiteCustomerId { get; set; }
        /// <summary>
        ///     Current Status of this import.
        /// </summary>
        [Required] public ProcessStatusEnum Status { get; set; }
        /// <summary>
        ///     Error message that happened during the import.
        /// </summary>
        public ErrorModel Error { get; set; }
        /// <summary>
        ///     Date the import process started.
        /// </summary>
        [Required] public DateTime StartDate { get; set; }
        /// <summary>
        ///     Date the import process ended.
        /// </summary>
        public DateTime? EndDate { get; set; }
        /// <summary>
        ///     How long the process took.
        /// </summary>
        [Required] public TimeSpan Duration { get; set; }
        /// <summary>
        ///     Date to which the process will lock out others.
        /// </summary>
        public DateTime? LockExpiration { get; set; }
        /// <summary>
        ///     If the import is locked by a manual user and not expired.
        /// </summary>
        [Required] public bool Locked { get; set; }
        /// <summary>
        ///     How many times this import has run.
        /// </summary>
        [Required] public ImportMetricsModel Metrics { get; set; }
    }
}

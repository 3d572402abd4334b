namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Common.Models;
    using ZettaVision.CloudCore.Domain.Models;

    /// <summary>
    /// Read model of one customer import run, holding its status, timing, lock state and any error.
    /// Locked and LockExpiration are filled in by the property calculator after each insert or
    /// update, not by the repository.
    /// </summary>
    public class CustomerLucidImportModel : IAggregateModel
    {
        /// <summary>
        ///     Gets or sets the id.
        /// </summary>
        [Required]
        public string Id { get; set; }

        /// <summary>
        ///     Gets or sets the ETag.
        /// </summary>
        public string ETag { get; set; }

        /// <summary>
        ///     Gets or sets the aggregate info.
        /// </summary>
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        ///     Gets or sets the customer last modified date
        /// </summary>
        [Required]
        public DateTime CustomerLastModifiedDate { get; set; }

        /// <summary>
        ///     Gets or sets the lucid account id
        /// </summary>
        public string LucidAccountId { get; set; }

        /// <summary>
        ///     Gets or sets the status
        /// </summary>
        [Required]
        public ProcessStatusEnum Status { get; set; }

        /// <summary>
        ///     Gets or sets any error
        /// </summary>
        public ErrorModel Error { get; set; }

        /// <summary>
        ///     Gets or sets the start date
        /// </summary>
        [Required]
        public DateTime StartDate { get; set; }

        /// <summary>
        ///     Gets or sets the end date
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        ///     Gets or sets the duration
        /// </summary>
        [Required]
        public TimeSpan Duration { get; set; }

        /// <summary>
        ///     Gets or sets the lock expiration
        /// </summary>
        public DateTime? LockExpiration { get; set; }

        /// <summary>
        ///     Gets or sets whether it is locked
        /// </summary>
        [Required]
        public bool Locked { get; set; }

        /// <summary>
        ///     Gets or sets the import metrics
        /// </summary>
        [Required]
        public ImportMetricsModel Metrics { get; set; }
    }
}

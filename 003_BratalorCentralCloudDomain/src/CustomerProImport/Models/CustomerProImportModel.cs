/*
 * Stored state of one customer pro import run. It holds its identity and ETag, status and optional
 * error, start and optional end dates with duration, a lock flag with optional expiry, and import
 * metrics. Id, AggregateInfo, CustomerLastModifiedDate, Status, StartDate, Duration, Locked and
 * Metrics are marked [Required].
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Models;

public class CustomerProImportModel : IAggregateModel
{
    [Required]
    public string Id { get; set; }
    public string ETag { get; set; }
    [Required]
    public AggregateInfoModel AggregateInfo { get; set; }

    /// <summary>
    /// DateTime, TimeSpan, enum and bool can't be null, so [Required] on them never fails; only Id,
    /// AggregateInfo and Metrics can be rejected.
    /// </summary>
    [Required]
    public DateTime CustomerLastModifiedDate { get; set; }
    public string ProClinicId { get; set; }

    [Required]
    public ProcessStatusEnum Status { get; set; }

    public ErrorModel Error { get; set; }

    [Required]
    public DateTime StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    [Required]
    public TimeSpan Duration { get; set; }
    public DateTime? LockExpiration { get; set; }
    [Required]
    public bool Locked { get; set; }

    [Required]
    public ImportMetricsModel Metrics { get; set; }
}

/*
 * Read model of one import as returned by the handler. Duration, LockExpiration and Locked are
 * filled by CustomerCompassImportPropertyCalculator and reflect only the moment it ran.
 * LockExpiration is null unless Status is Running, and Error is set when processing failed.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;

public class CustomerCompassImportModel : IAggregateModel
{
    [Required]
    public string Id { get; set; } = null!;

    public string? ETag { get; set; }

    [Required]
    public AggregateInfoModel AggregateInfo { get; set; } = null!;

    [Required]
    public DateTime CustomerLastModifiedDate { get; set; }

    public string? CompassAccountId { get; set; }

    [Required]
    public ProcessStatusEnum Status { get; set; }

    public ErrorModel? Error { get; set; }

    [Required]
    public DateTime StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    [Required]
    public TimeSpan Duration { get; set; }

    public DateTime? LockExpiration { get; set; }

    [Required]
    public bool Locked { get; set; }

    [Required]
    public ImportMetricsModel Metrics { get; set; } = null!;
}

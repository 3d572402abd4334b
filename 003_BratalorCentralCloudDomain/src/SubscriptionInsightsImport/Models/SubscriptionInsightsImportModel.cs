/*
 * Carries the readable state of a subscription insights import: owning customer, process status
 * and optional error, start, end and duration, lock state, linked insights account and import
 * metrics. Properties marked Required are expected on every instance, while Error, EndDate,
 * LockExpiration and InsightsAccountId may be null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;

public class SubscriptionInsightsImportModel : IAggregateModel
{
    public SubscriptionInsightsImportModel()
    {
        // Sets the account-requirements flag explicitly, so a new model starts as not waiting.
        WaitingOnAccountRequirements = false;
    }

    [Required]
    public string Id { get; set; } = default!;

    public string ETag { get; set; } = default!;

    [Required]
    public AggregateInfoModel AggregateInfo { get; set; } = default!;

    [Required]
    public DateTime SubscriptionLastModifiedDate { get; set; }

    [Required]
    public string CustomerId { get; set; } = default!;

    [Required]
    public ProcessStatusEnum Status { get; set; }

    public ErrorModel Error { get; set; }

    [Required]
    public bool WaitingOnAccountRequirements { get; set; }

    [Required]
    public DateTime StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    [Required]
    public TimeSpan Duration { get; set; }

    public DateTime? LockExpiration { get; set; }

    [Required]
    public bool Locked { get; set; }

    public string InsightsAccountId { get; set; }

    [Required]
    public ImportMetricsModel Metrics { get; set; } = default!;
}

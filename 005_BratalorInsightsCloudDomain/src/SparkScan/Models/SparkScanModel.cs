/*
 * Holds a stored spark scan: owner keys, concurrency tag, optional voice analysis, click
 * timestamps, status and expiry.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Models
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.DataAnnotations;
  using ZettaVision.CloudCore.Domain.Models;

  public class SparkScanModel : IAggregateModel
  {
    /// <summary>
    /// Data annotations mark only AccountId, ClientId and Id as required, so a model missing any of
    /// them fails validation.
    /// </summary>
    [Required]
    public string AccountId { get; set; }

    [Required]
    public string ClientId { get; set; }

    [Required]
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public SparkScanVoiceModel Voice { get; set; }

    public IEnumerable<DateTime> ClickTimestamps { get; set; }

    public string ClientSignature { get; set; }

    public SparkScanStatusEnum Status { get; set; }

    /// <summary>
    /// Expired is a separate settable flag; nothing in this class derives it from ExpirationDate.
    /// </summary>
    public DateTime ExpirationDate { get; set; }

    public bool Expired { get; set; }
  }
}

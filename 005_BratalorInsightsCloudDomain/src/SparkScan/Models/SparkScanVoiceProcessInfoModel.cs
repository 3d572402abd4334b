namespace Bratalor.Insights.Cloud.Domain.SparkScan.Models
{
  using System;
  using System.ComponentModel.DataAnnotations;
  using ZettaVision.CloudCore.Domain.Run.Models;

  /// <summary>
  /// Tracks a voice processing run: its error text, run state, creation time, and optional start
  /// time and duration.
  /// </summary>
  public class SparkScanVoiceProcessInfoModel
  {
    public string Error { get; set; }

    /// <summary>
    /// EnumDataType rejects values that are not defined in RunStateEnum.
    /// </summary>
    [EnumDataType(typeof(RunStateEnum))]
    public RunStateEnum State { get; set; }

    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// RunDate and Duration are nullable, so they can stay unset while CreatedDate always holds a
    /// value.
    /// </summary>
    public DateTime? RunDate { get; set; }

    public TimeSpan? Duration { get; set; }
  }
}

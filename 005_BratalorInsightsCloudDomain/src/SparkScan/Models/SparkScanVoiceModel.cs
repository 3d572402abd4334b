/*
 * Groups a scan's voice processing status, its FFT data and a verified flag.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Models
{
  public class SparkScanVoiceModel
  {
    public SparkScanVoiceProcessInfoModel ProcessInfo { get; set; }

    public SparkScanVoiceFastFourierTransformModel FastFourierTransform { get; set; }

    public bool Verified { get; set; }
  }
}

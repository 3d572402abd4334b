/*
 * Pairs one frequency with its amplitude, both stored as doubles.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Models
{
  public class SparkScanVoiceFrequencyModel
  {
    public double Frequency { get; set; }

    public double Amplitude { get; set; }
  }
}

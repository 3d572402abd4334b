/*
 * Holds the spectrum data for a voice sample: a starting octave, a bin count per octave, and the
 * amplitudes.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Models
{
  using System.Collections.Generic;
  using System.ComponentModel.DataAnnotations;

  public class SparkScanVoiceFastFourierTransformModel
  {
    [Required]
    public int StartingOctave { get; set; }

    [Required]
    public int FrequenciesPerOctave { get; set; }

    /// <summary>
    /// The voice image query passes this model to the image generator.
    /// </summary>
    [Required]
    public IEnumerable<double> Amplitudes { get; set; }
  }
}

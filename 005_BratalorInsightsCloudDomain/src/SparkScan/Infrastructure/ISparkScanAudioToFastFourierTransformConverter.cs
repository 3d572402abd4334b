/*
 * Turns an audio stream into a SparkScanVoiceFastFourierTransformModel, the type
 * ISparkScanVoiceImageGenerator takes as input; the call is synchronous.
 */
using System.IO;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure
{
    public interface ISparkScanAudioToFastFourierTransformConverter
    {
        SparkScanVoiceFastFourierTransformModel Convert(Stream stream);
    }
}

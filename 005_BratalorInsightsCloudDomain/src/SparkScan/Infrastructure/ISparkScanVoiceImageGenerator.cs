/*
 * Renders a SparkScanVoiceFastFourierTransformModel into image bytes synchronously; the byte
 * format is left to the implementation.
 */
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure
{
    public interface ISparkScanVoiceImageGenerator
    {
        byte[] GenerateImage(SparkScanVoiceFastFourierTransformModel fastFourierTransform);
    }
}

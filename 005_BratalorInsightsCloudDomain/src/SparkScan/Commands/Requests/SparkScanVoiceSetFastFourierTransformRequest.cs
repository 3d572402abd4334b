/*
 * Carries the Fourier transform model that SparkScanAggregate hands to the voice, marked Required
 * for data-annotation validation.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests
{
    using System.ComponentModel.DataAnnotations;

    using Bratalor.Insights.Cloud.Domain.SparkScan.Models;

    public class SparkScanVoiceSetFastFourierTransformRequest : ISparkScanRequest
    {
        [Required]
        public SparkScanVoiceFastFourierTransformModel FastFourierTransform { get; set; }
    }
}

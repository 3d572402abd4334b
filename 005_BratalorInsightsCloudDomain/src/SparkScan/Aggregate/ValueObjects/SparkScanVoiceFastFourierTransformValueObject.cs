/*
 * Holds a voice's Fourier transform as a starting octave, a number of frequencies per octave and a
 * non-empty sequence of amplitudes, all taken from the model at construction. SparkScanAggregate
 * hashes the amplitudes' JSON text for the voice signature, so their values and order affect that
 * signature.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate.ValueObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Bratalor.Insights.Cloud.Domain.SparkScan.Models;

    public class SparkScanVoiceFastFourierTransformValueObject
    {
        IEnumerable<double> amplitudes;

        SparkScanVoiceFastFourierTransformValueObject()
        {
        }

        public SparkScanVoiceFastFourierTransformValueObject(SparkScanVoiceFastFourierTransformModel model)
        {
            this.StartingOctave = model.StartingOctave;
            this.FrequenciesPerOctave = model.FrequenciesPerOctave;
            this.Amplitudes = model.Amplitudes;
        }

        public int StartingOctave { get; private set; }

        public int FrequenciesPerOctave { get; private set; }

        public IEnumerable<double> Amplitudes
        {
            get
            {
                return this.amplitudes;
            }

            set
            {
                // A null or empty sequence is refused with ArgumentException, including through
                // the public constructor; the private constructor leaves Amplitudes null.
                if (value == null || value.Any() == false)
                {
                    throw new ArgumentException("Amplitudes cannot be empty");
                }

                this.amplitudes = value;
            }
        }
    }
}

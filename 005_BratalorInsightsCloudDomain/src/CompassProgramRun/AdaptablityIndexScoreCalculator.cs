/*
 * Turns three scores into one index: their mean plus a bonus that is at most 0.2 and at most 1
 * minus the mean, scaled by how closely the three scores agree.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun
{
    public static class AdaptablityIndexScoreCalculator
    {
        public static double GetAdaptabilityIndexScore(double emotional, double energetic, double functional)
        {
            var avg = (emotional + energetic + functional) / 3.0;
            var coherence = GetCoherenceScore(emotional, energetic, functional);

            var sixtyPercentUntouchedScore = Math.Min(0.2, 1.0 - avg);

            return avg + sixtyPercentUntouchedScore * coherence;
        }

        private static double GetCoherenceScore(double emotional, double energetic, double functional)
        {
            var avg = (emotional + energetic + functional) / 3.0;

            // The mean absolute deviation is capped at 0.2 and multiplied by 5, so coherence stays
            // between 0 and 1; for example 0.8, 0.6 and 0.7 give deviation 0.0667, coherence 0.667
            // and an index of 0.7 + 0.2 × 0.667 = 0.833.
            var coherenceDeviation = Math.Min((GetDeviation(emotional, avg) + GetDeviation(energetic, avg) + GetDeviation(functional, avg)) / 3.0, 0.2) * 5.0;

            return 1.0 - coherenceDeviation;
        }

        private static double GetDeviation(double value, double average)
        {
            return Math.Abs(average - value);
        }
    }
}

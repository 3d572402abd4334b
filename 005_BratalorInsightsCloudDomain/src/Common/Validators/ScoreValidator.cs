/*
 * Requires a score between 0 and 1 inclusive and throws InvalidOperationException naming the bound
 * that was crossed. NaN passes both comparisons.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class ScoreValidator
    {
        public static void Validate(double value, string paramName)
        {
            if (value < 0)
            {
                throw new InvalidOperationException(paramName + " cannot be less than 0.");
            }
            if (value > 1)
            {
                throw new InvalidOperationException(paramName + " cannot be greater than 1.");
            }
        }
    }
}

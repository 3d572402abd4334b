/*
 * Turns a dosage amount string into a decimal. The text is split on spaces: two parts must form a
 * mixed number such as "1 1/2". A single part is tried first as a proper fraction and then as a
 * positive decimal. Private helpers check positive integers, fraction shape and positive decimals,
 * and extract the numerator and denominator, each one re-parsing the fraction text on its own.
 * Inputs the helpers reject raise ArgumentException.
 */
namespace Bratalor.Insights.Cloud.Domain.DistributorProduct
{
    using System;
    using System.Linq;
    using ZettaVision.CloudCore.Domain;

    public static class DistributorProductDosageOptionAmountAsDecimalCalculator
    {
        public static decimal Calculate(string amount)
        {
            RequiredStringValidator.Validate(amount, nameof(amount));
            // Repeated spaces are dropped, so "1   1/2" still gives two parts.
            var parts = amount.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // An amount made only of spaces yields no parts and lands here.
            if (parts.Length == 0)
            {
                throw new ArgumentException("Amount cannot be empty.");
            }

            if (parts.Length > 2)
            {
                throw new ArgumentException("Amount cannot have more that 2 parts seperated by spaces.");
            }

            if (parts.Length == 2)
            {
                if (!GetIsValidPositiveInteger(parts[0]))
                {
                    throw new ArgumentException("Amount with 2 parts must be a valid mixed fraction. The first part is not a positive integer.");
                }

                var whole = int.Parse(parts[0]);

                if (!GetIsValidFraction(parts[1]))
                {
                    throw new ArgumentException("Amount with 2 parts must be a valid mixed fraction. The second part is not a fraction.");
                }

                // For "2 3/4": whole is 2, numerator 3, denominator 4, fraction 0.75, result 2.75.
                var numerator = GetNumerator(parts[1]);
                var denominator = GetDenominator(parts[1]);
                var fraction = (decimal)numerator / (decimal)denominator;
                return (decimal)whole + fraction;
            }

            // A single part is tried as a fraction before a decimal. "1/3" returns
            // 0.3333333333333333333333333333 and "2.5" returns 2.5. "3" falls through to the
            // decimal path and returns 3, while "0" or "-1" throw below.
            if (GetIsValidFraction(parts[0]))
            {
                var numerator = GetNumerator(parts[0]);
                var denominator = GetDenominator(parts[0]);
                return (decimal)numerator / (decimal)denominator;
            }

            if (GetIsValidPositiveDecimal(parts[0]))
            {
                // decimal.Parse uses the current culture, matching the TryParse check above.
                return decimal.Parse(parts[0]);
            }

            throw new ArgumentException("Amount must be a valid fraction or decimal.");
        }

        private static int GetDenominator(string numberString)
        {
            if (string.IsNullOrEmpty(numberString))
            {
                throw new ArgumentException("Cannot get Denominator from an empty string.");
            }

            var parts = numberString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Empty pieces are dropped by the split, so "1//2" counts as 1/2, while "/2" has one
            // part and fails.
            if (parts.Count() != 2)
            {
                throw new ArgumentException("Cannot get Denominator without two part seperated by a /.");
            }

            if (!GetIsValidPositiveInteger(parts[0]))
            {
                throw new ArgumentException("Cannot get Denominator if Numerator is not a positive integer.");
            }

            if (!GetIsValidPositiveInteger(parts[1]))
            {
                throw new ArgumentException("Cannot get Denominator if it is not a positive integer.");
            }

            var numerator = int.Parse(parts[0]);
            var denominator = int.Parse(parts[1]);
            // Only proper fractions are accepted: "3/4" returns 4, while "4/4" and "5/4" throw.
            if (numerator >= denominator)
            {
                throw new ArgumentException("Cannot get Denominator if it is less than or equal to the Numerator.");
            }

            return denominator;
        }

        private static int GetNumerator(string numberString)
        {
            if (string.IsNullOrEmpty(numberString))
            {
                throw new ArgumentException("Cannot get Numerator from an empty string.");
            }

            var parts = numberString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Count() != 2)
            {
                throw new ArgumentException("Cannot get Numerator without two part seperated by a /.");
            }

            if (!GetIsValidPositiveInteger(parts[0]))
            {
                throw new ArgumentException("Cannot get Numerator if it is not a positive integer.");
            }

            if (!GetIsValidPositiveInteger(parts[1]))
            {
                throw new ArgumentException("Cannot get Numerator if Denominator it is not a positive integer.");
            }

            var numerator = int.Parse(parts[0]);
            var denominator = int.Parse(parts[1]);
            // Applies the same proper-fraction rule as GetDenominator, so callers get a matching
            // numerator and denominator or an exception.
            if (numerator >= denominator)
            {
                throw new ArgumentException("Cannot get Numerator if Greater than or equal to the Denominator.");
            }

            return numerator;
        }

        private static bool GetIsValidPositiveDecimal(string numberString)
        {
            if (string.IsNullOrEmpty(numberString))
            {
                return false;
            }

            // Zero and negative decimals are rejected, so "0.0" returns false.
            if (decimal.TryParse(numberString, out var asInt))
            {
                if (asInt <= 0)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        private static bool GetIsValidFraction(string numberString)
        {
            if (string.IsNullOrEmpty(numberString))
            {
                return false;
            }

            var parts = numberString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Count() != 2)
            {
                return false;
            }

            if (!GetIsValidPositiveInteger(parts[0]))
            {
                return false;
            }

            if (!GetIsValidPositiveInteger(parts[1]))
            {
                return false;
            }

            var numerator = int.Parse(parts[0]);
            var denominator = int.Parse(parts[1]);
            // Unlike the extractors, an equal numerator and denominator pass here. "2/2" or "1
            // 3/3" is accepted as a fraction and then throws from GetNumerator instead of reaching
            // the decimal path.
            if (numerator > denominator)
            {
                return false;
            }

            return true;
        }

        private static bool GetIsValidPositiveInteger(string numberString)
        {
            if (string.IsNullOrEmpty(numberString))
            {
                return false;
            }

            // int.TryParse rejects decimals such as "1.5" and values beyond int range, so neither
            // counts as a positive integer.
            if (int.TryParse(numberString, out var asInt))
            {
                if (asInt <= 0)
                {
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}

/*
 * Turns day offsets into dates by adding each offset to a base date, which defaults to the current
 * UTC time read once. A null or empty offset list throws an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class DaysAfterCalculator
    {
        public static IEnumerable<DateTime> CalculateDaysAfter(IEnumerable<int> daysAfter, DateTime? date = null)
        {
            if (daysAfter == null || !daysAfter.Any())
            {
                throw new ArgumentException("daysAfter must have at least one entry");
            }

            if (date == null)
            {
                date = DateTime.UtcNow;
            }

            // Offsets may be negative and keep their input order: for base D and {1, -2} the
            // result is D plus one day, then D minus two days. ToList builds the list at once.
            return daysAfter.Select(d => date.Value.AddDays(d)).ToList();
        }

        public static IEnumerable<DateTime> CalculateDaysAfter(int daysAfter, DateTime? date = null)
        {
            return CalculateDaysAfter(new List<int> { daysAfter }, date);
        }
    }
}

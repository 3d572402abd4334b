/*
 * Computes an age in fractional years from a date of birth, counting whole elapsed months and
 * dividing by twelve; the first two overloads turn their date type into a DateTime and call the
 * third.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common
{
    public static class AgeCalculator
    {
        public static double GetAge(DateValueObject dateOfBirth, DateTime? utcNow = null)
        {
            return GetAge(new DateTime(dateOfBirth.Year, dateOfBirth.Month, dateOfBirth.Day), utcNow);
        }

        public static double GetAge(DateModel dateOfBirth, DateTime? utcNow = null)
        {
            return GetAge(new DateTime(dateOfBirth.Year, dateOfBirth.Month, dateOfBirth.Day), utcNow);
        }

        public static double GetAge(DateTime dateOfBirth, DateTime? utcNow = null)
        {
            utcNow ??= DateTime.UtcNow;

            // A birth date later than now returns 0 instead of a negative age.
            if (dateOfBirth > utcNow.Value)
                return 0;

            // Despite its name, years holds elapsed months, reduced by one when the current day of
            // the month is before the birth day; e.g. born on day 20 and now on day 10 of the same
            // month ten years later gives 120 - 1 = 119 months, so 119 / 12 ≈ 9.92.
            var years = (utcNow.Value.Year - dateOfBirth.Year) * 12 + (utcNow.Value.Month - dateOfBirth.Month);

            if (utcNow.Value.Day < dateOfBirth.Day)
                years--;

            return years / 12d;
        }
    }
}

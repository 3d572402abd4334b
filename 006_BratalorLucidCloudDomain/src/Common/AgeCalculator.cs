/*
 * Computes an age in years as whole months lived divided by 12, from a date of birth given as a
 * date value object, a date model or a DateTime, measured against an optional reference time that
 * defaults to the current UTC time.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common;

using Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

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
        // A birth date after the reference time yields 0 rather than a negative age.
        if (dateOfBirth > utcNow)
        {
            return 0;
        }

        var yearsDiff = utcNow.Value.Year - dateOfBirth.Year;
        var monthsDiff = utcNow.Value.Month - dateOfBirth.Month;
        var daysDiff = utcNow.Value.Day - dateOfBirth.Day;
        var totalMonths = (yearsDiff * 12) + monthsDiff;
        // A month counts only once its day is reached: born on day 20, measured on day 10 of the
        // same month 24 years on, gives 288 - 1 = 287 months, about 23.92 years.
        if (daysDiff < 0)
        {
            totalMonths--;
        }

        return totalMonths / 12.0;
    }
}

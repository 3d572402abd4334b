/*
 * Computes an age in years from a date of birth, counting whole elapsed months and dividing by
 * twelve. The value object and model overloads build a DateTime from year, month and day and
 * delegate to the DateTime overload.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common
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
            // Tests can pass a fixed clock; otherwise the current UTC time is used.
            if(!utcNow.HasValue)
                utcNow = DateTime.UtcNow;

            // A birth date later than now yields zero rather than a negative age.
            if(dateOfBirth > utcNow.Value)
                return 0;

            // Example: birth in month 5 on day 20 and now 14 years later in month 3 on day 10
            // gives 14*12 + (3-5) = 166. Day 10 is before day 20, so it drops to 165, and the age
            // is 13.75.
            var menthsHavePassed = ((utcNow.Value.Year - dateOfBirth.Year)*12) + (utcNow.Value.Month - dateOfBirth.Month);
            if(utcNow.Value.Day < dateOfBirth.Day)
                menthsHavePassed--;
                
            // The cast to double comes before the division, so the fraction of a year is kept.
            return (double) menthsHavePassed/ 12;
        }
    }
}

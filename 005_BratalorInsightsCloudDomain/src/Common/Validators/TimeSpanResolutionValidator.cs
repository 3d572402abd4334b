/*
 * Checks that a TimeSpan is a whole multiple of a given step. Shortcut methods cover steps of one
 * day, one hour, 15 minutes and one minute.
 */
using System;
namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class TimeSpanResolutionValidator
    {
        public static void Validate(TimeSpan value, string paramName, TimeSpan resolution)
        {
            // The check uses ticks, so zero and negative values pass when they are exact
            // multiples. For example, 90 minutes passes the 15-minute check but fails the one-hour
            // check. A zero resolution makes the modulo throw DivideByZeroException.
            if (value.Ticks % resolution.Ticks != 0)
            {
                throw new ArgumentException(String.Format("{0} must be at the resolution of {1}", paramName, resolution));
            }
        }

        public static void ValidateOneDayResolution(TimeSpan value, string paramName)
        {
            Validate(value, paramName, TimeSpan.FromDays(1));
        }

        public static void ValidateOneHourResolution(TimeSpan value, string paramName)
        {
            Validate(value, paramName, TimeSpan.FromHours(1));
        }

        public static void Validate15MinutesResolution(TimeSpan value, string paramName)
        {
            Validate(value, paramName, TimeSpan.FromMinutes(15));
        }

        public static void ValidateOneMinuteResolution(TimeSpan value, string paramName)
        {
            Validate(value, paramName, TimeSpan.FromMinutes(1));
        }
    }
}

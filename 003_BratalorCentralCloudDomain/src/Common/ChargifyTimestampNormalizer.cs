/*
 * Converts timestamps to UTC and cuts them to whole seconds, so two values that differ only in
 * sub-second ticks become equal.
 */
namespace Bratalor.Central.Cloud.Domain.Common
{
    public static class ChargifyTimestampNormalizer
    {
        public static DateTime Normalize(DateTime dateTime)
        {
            // Local and Unspecified kinds both go through ToUniversalTime, which treats
            // Unspecified as local time.
            if (dateTime.Kind != DateTimeKind.Utc)
            {
                return RemoveFractionalSeconds(dateTime.ToUniversalTime());
            }

            return RemoveFractionalSeconds(dateTime);
        }

        public static DateTime RemoveFractionalSeconds(DateTime dateTime)
        {
            // For example, 10:15:30.750 becomes 10:15:30.000, and Kind is kept.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Kind);
        }
    }
}

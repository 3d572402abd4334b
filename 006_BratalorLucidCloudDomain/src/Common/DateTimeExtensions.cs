/*
 * Gives DateTime values a Utc kind. Utc values pass through unchanged, Unspecified values are
 * relabelled as Utc without changing the clock value, and Local values are rejected with an
 * ArgumentException. The nullable overload passes null through.
 */
using System;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class DateTimeExtensions
    {
        public static DateTime NormalizeAndValidateKind(this DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                return dateTime;
            }

            if (dateTime.Kind == DateTimeKind.Unspecified)
            {
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            }

            throw new ArgumentException($"DateTime.Kind must be either Utc or Unspecified");
        }

        public static DateTime? NormalizeAndValidateKind(this DateTime? dateTime)
        {
            if (dateTime == null)
            {
                return null;
            }

            return dateTime.Value.NormalizeAndValidateKind();
        }
    }
}

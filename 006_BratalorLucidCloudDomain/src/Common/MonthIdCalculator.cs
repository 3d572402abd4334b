/*
 * Builds a month id of the form "yyyy-MM". The DateTime and MonthModel overloads forward to the
 * int overload, which checks the ranges before formatting.
 */
using System;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class MonthIdCalculator
    {
        public static string Calculate(DateTime month)
        {
            return Calculate(month.Year, month.Month);
        }

        public static string Calculate(MonthModel month)
        {
            return Calculate(month.Year, month.Month);
        }



        /// <summary>
        /// Limiting the year to 2000–2999 keeps it at four digits, and the month is zero-padded, so
        /// month 7 is written as "07". Because every id has a fixed width, ids sort as text in
        /// chronological order.
        /// </summary>
        public static string Calculate(int year, int month)
        {
            if (month < 1 || month > 12)
            {
                throw new ArgumentException("month must be between 1 and 12 inclusively");
            }

            if(year < 2000)
            {
                throw new ArgumentException("year must 2000 or greater");
            }

            if(year >= 3000)
            {
                throw new ArgumentException("year must less than 3000");
            }

            return $"{year:0000}-{month:00}";
        }
    }
}

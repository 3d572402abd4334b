/*
 * Converts a date to a running month number, where January 2008 is 1, and converts that number's
 * string form back to the first day of its month.
 */
using System;


namespace Bratalor.SessionCounter.Domain.Common;

public static class ExtensionMethods
{
    public static int GetMonthNumberSince2008(this DateTime date)
    {
        if (date.Year < 2008)
        {
            return 0;
        }

        if (date.Year == 2008)
        {
            return date.Month;
        }

        // For example, March 2010 gives 2*12+3 = 27, and every date before 2008 maps to 0.
        return (date.Year - 2008) * 12 + date.Month;
    }

    /// <summary>
    /// 1-based month number
    /// </summary>
    public static DateTime GetDateFromMonthId(this string monthId)
    {
        // For example, "24" has remainder 0, so the month becomes 12 and the year is 24/12+2007 =
        // 2009, giving December 2009. "13" gives January 2009.
        var monthNumber = long.Parse(monthId);
        var remainder = monthNumber % 12;
        if (remainder == 0)
        {
            remainder = 12L;
        }
        return new DateTime(year: int.Parse(monthNumber <= 12L ? "2008" : monthNumber % 12 == 0
            ? (Math.Abs(monthNumber / 12) + 2007).ToString()
            : (Math.Abs(monthNumber / 12) + 2008).ToString()), month: int.Parse(remainder.ToString()), day: 1);
    }
}

/*
 * Represents a month as a year plus a month number, with value equality, ordering and one-month
 * steps. Ordering compares Year first and uses Month only within the same year; <= and >= combine
 * == with the strict operators. AddOneMonth and SubtractOneMonth return new instances and leave
 * this one unchanged.
 */
using System;

namespace Bratalor.Lucid.Cloud.Domain.Common.Models
{
    public class MonthModel
    {
        public int Year { get; set; }
        public int Month { get; set; }

        public static bool operator <(MonthModel month1, MonthModel month2)
        {
            // Example: Year 3 Month 11 against Year 4 Month 2 differs in year, so < returns true
            // without looking at months.
            if (month1.Year == month2.Year)
            {
                return month1.Month < month2.Month;
            }
            return month1.Year < month2.Year;
        }

        public static bool operator >(MonthModel month1, MonthModel month2)
        {
            if (month1.Year == month2.Year)
            {
                return month1.Month > month2.Month;
            }
            return month1.Year > month2.Year;
        }

        public static bool operator ==(MonthModel month1, MonthModel month2)
        {
            if (object.ReferenceEquals(month1, month2))
            {
                return true;
            }

            // Casting to object makes these null checks compare references instead of calling this
            // operator again.
            if (((object)month1 == null) || ((object)month2 == null))
            {
                return false;
            }

            return month1.Year == month2.Year && month1.Month == month2.Month;
        }

        public static bool operator !=(MonthModel month1, MonthModel month2)
        {
            return !(month1 == month2);
        }

        public static bool operator <=(MonthModel month1, MonthModel month2)
        {
            if (month1 == month2)
            {
                return true;
            }

            return month1 < month2;
        }

        public static bool operator >=(MonthModel month1, MonthModel month2)
        {
            if (month1 == month2)
            {
                return true;
            }
            return month1 > month2;
        }

        public override bool Equals(object month2)
        {
            if (month2 == null)
            {
                return false;
            }

            if (!(month2 is MonthModel))
            {
                return false;
            }

            // Defers to ==, so Equals and the operator agree on Year and Month.
            return (MonthModel)month2 == this;
        }

        public MonthModel AddOneMonth()
        {
            // Out-of-range months are rejected before stepping, so the year wrap below stays
            // correct.
            if (Month < 1 || Month > 12)
            {
                throw new InvalidOperationException("Month must be between 1 and 12 to Add One Month it.");
            }
            var result = new MonthModel();
            // December wraps into January of the next year, e.g. Year 7 Month 12 becomes Year 8
            // Month 1.
            if (Month == 12)
            {
                result.Month = 1;
                result.Year = Year + 1;
            }
            else
            {
                result.Month = Month + 1;
                result.Year = Year;
            }
            return result;
        }

        public MonthModel SubtractOneMonth()
        {
            if (Month < 1 || Month > 12)
            {
                throw new InvalidOperationException("Month must be between 1 and 12 to Add One Month it.");
            }
            var result = new MonthModel();
            // January wraps back to December of the previous year.
            if (Month == 1)
            {
                result.Month = 12;
                result.Year = Year - 1;
            }
            else
            {
                result.Month = Month - 1;
                result.Year = Year;
            }
            return result;
        }

        public DateTime ToDateTime()
        {
            // Gives midnight UTC on the first day of the month; the DateTime constructor throws if
            // Year or Month is outside its allowed range.
            return new DateTime(Year, Month, 1, 0, 0, 0, DateTimeKind.Utc);
        }

        internal MonthModel Clone()
        {
            return new MonthModel { Year = Year, Month = Month };
        }
    }
}

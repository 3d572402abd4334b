/*
 * Stores a calendar date as separate year, month and day integers. The DateTime constructor keeps
 * only the date part and drops the time of day and kind.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class DateModel
    {
        public DateModel()
        {
        }

        public DateModel(DateTime date)
        {
            this.Year = date.Year;
            this.Month = date.Month;
            this.Day = date.Day;
        }

        /// <summary>
        /// Builds a midnight DateTime of unspecified kind. It throws ArgumentOutOfRangeException
        /// when the parts are not a real date, for example Month 2 with Day 30, or the all-zero
        /// default.
        /// </summary>
        public DateTime ConvertToDateTime()
        {
            return new DateTime(Year, Month, Day);
        }

        [Required]
        public int Day { get; set; }

        [Required]
        public int Month { get; set; }

        [Required]
        public int Year { get; set; }
    }
}

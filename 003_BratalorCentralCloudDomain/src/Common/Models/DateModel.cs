/*
 * A date without a time of day, held as three required integer parts and convertible both ways
 * with DateTime.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    public class DateModel
    {
        public DateModel()
        {
        }

        /// <summary>
        /// Copies only the date parts; the time of day is dropped.
        /// </summary>
        public DateModel(DateTime date)
        {
            Year = date.Year;
            Month = date.Month;
            Day = date.Day;
        }

        public DateTime ConvertToDateTime()
        {
            // Gives midnight of that day; parts that form no real date, such as Month 13 or the
            // zeros left by the parameterless constructor, make DateTime throw
            // ArgumentOutOfRangeException.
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

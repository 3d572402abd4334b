using System;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects
{
    /// <summary>
    /// A calendar date kept on an aggregate; the parts must form a real date.
    /// </summary>
    public class DateValueObject
    {
        private DateValueObject()
        {
        }

        public DateValueObject(DateModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Throws when the parts are not a real date, for example 30 February.
            var date = model.ConvertToDateTime();
            Day = date.Day;
            Month = date.Month;
            Year = date.Year;
        }

        public int Day { get; private set; }

        public int Month { get; private set; }

        public int Year { get; private set; }
    }
}

using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects
{
    /// <summary>
    /// A calendar date without time, as an aggregate keeps it.
    /// </summary>
    public class DateValueObject
    {
        private DateValueObject()
        {
        }

        public DateValueObject(DateModel model)
        {
            this.Day = model.Day;
            this.Month = model.Month;
            this.Year = model.Year;
        }

        public int Day { get; private set; }

        public int Month { get; private set; }

        public int Year { get; private set; }
    }
}

using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;

/// <summary>
/// A stored calendar date; the model must not be null.
/// </summary>
public class DateValueObject
{
    public DateValueObject(DateModel model)
    {
        // Throws on a date that does not exist, such as 31 February.
        _ = new DateTime(model.Year, model.Month, model.Day);
        Year = model.Year;
        Month = model.Month;
        Day = model.Day;
    }

    private DateValueObject()
    {
    }

    public int Year { get; private set; }

    public int Month { get; private set; }

    public int Day { get; private set; }
}

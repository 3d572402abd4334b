namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// A calendar date without time.
/// </summary>
public class DateModel
{
    public int Year { get; set; }

    public int Month { get; set; }

    public int Day { get; set; }
}

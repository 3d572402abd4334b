// Stand-in for the currency exchange rate web service: a small table of euro reference rates (US dollars per euro,
// first working day of each quarter); a date gets the last rate published on or before it.
namespace Stubs.ExchangeRates;

public class EurRates
{
    private static readonly SortedList<DateTime, decimal> UsdPerEur = new()
    {
        [new DateTime(2022, 1, 3)] = 1.1355m, [new DateTime(2022, 4, 1)] = 1.1052m, [new DateTime(2022, 7, 1)] = 1.0425m,
        [new DateTime(2022, 10, 3)] = 0.9764m, [new DateTime(2023, 1, 2)] = 1.0683m, [new DateTime(2023, 4, 3)] = 1.0836m,
        [new DateTime(2023, 7, 3)] = 1.0882m, [new DateTime(2023, 10, 2)] = 1.0530m, [new DateTime(2024, 1, 2)] = 1.0956m,
        [new DateTime(2024, 4, 2)] = 1.0749m, [new DateTime(2024, 7, 1)] = 1.0746m, [new DateTime(2024, 10, 1)] = 1.1139m,
        [new DateTime(2025, 1, 2)] = 1.0321m, [new DateTime(2025, 4, 1)] = 1.0785m, [new DateTime(2025, 7, 1)] = 1.1784m,
    };

    /// <summary>US dollars per euro on the date.</summary>
    public decimal GetRate(DateTime date)
    {
        var published = UsdPerEur.Keys.LastOrDefault(d => d <= date.Date);
        if (published == default)
            throw new ArgumentOutOfRangeException(nameof(date), $"No euro rate was published on or before {date:yyyy-MM-dd}.");
        return UsdPerEur[published];
    }
}

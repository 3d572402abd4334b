/*
 * Checks that a currency exchange rate can be added for one identifier and read back with the
 * exact expected decimal, and that the other identifiers tried are refused with 400.
 */
namespace Backend.Tests;

[Collection("host")]
public class InsightsCurrencyExchangeRateTests
{
    private readonly HostFixture host;

    public InsightsCurrencyExchangeRateTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AddsTheEuroRateOfADayFromTheRateServiceAndReadsItBack()
    {
        // The same identifier object is the add request's identifier and the whole body of the
        // read query.
        var identifier = new { Id = "20240315", CurrencyId = "EUR" };
        var (status, _, _) = await host.PostAsync("/insights/CurrencyExchangeRate/CurrencyExchangeRateAddRequest", new { identifier, request = new { }, userId = "u1" });
        Assert.Equal(200, status);
        var (_, read, _) = await host.PostAsync("/insights/CurrencyExchangeRate/CurrencyExchangeRateGetByIdQuery", identifier);
        Assert.Equal(1.0956m, (decimal)read["ExchangeRate"]);
    }

    /// <summary>
    /// The cases cover another currency, a day with no rate and a day past the end of its month;
    /// each is expected to return 400.
    /// </summary>
    [Theory]
    [InlineData("20240316", "USD")]
    [InlineData("20200101", "EUR")]
    [InlineData("20240230", "EUR")]
    public async Task OtherCurrenciesDaysWithoutARateAndBadDatesAreRefused(string id, string currencyId)
    {
        var (status, _, _) = await host.PostAsync("/insights/CurrencyExchangeRate/CurrencyExchangeRateAddRequest", new { identifier = new { Id = id, CurrencyId = currencyId }, request = new { }, userId = "u1" });
        Assert.Equal(400, status);
    }
}

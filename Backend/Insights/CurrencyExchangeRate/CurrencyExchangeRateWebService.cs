/*
 * Answers the domain's EUR rate requests from an injected EurRates source, returning the rate for
 * the given date synchronously inside a completed task.
 */
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Infrastructure;
using Stubs.ExchangeRates;

namespace Backend.Insights.CurrencyExchangeRate;

public class CurrencyExchangeRateWebService : ICurrencyExchangeRateWebService
{
    private readonly EurRates rates;

    public CurrencyExchangeRateWebService(EurRates rates)
    {
        this.rates = rates;
    }

    public Task<decimal> GetEurRateAsync(DateTime date, CancellationToken cancellationToken = default) => Task.FromResult(rates.GetRate(date));
}

/*
 * Returns a euro rate for a given DateTime as a decimal, asynchronously with cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Infrastructure
{
    public interface ICurrencyExchangeRateWebService
    {
        Task<decimal> GetEurRateAsync(DateTime date, CancellationToken cancellationToken = default);
    }
}

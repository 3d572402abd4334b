/*
 * Storage-side read contract for exchange rates with only a lookup by id; the query handler's
 * timestamp lookup has no counterpart here.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Models;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Infrastructure
{
    public interface ICurrencyExchangeRateReader
    {
        Task<CurrencyExchangeRateModel> HandleAsync(CurrencyExchangeRateGetByIdQuery query, CancellationToken cancellationToken = default);
    }
}

/*
 * Query-side contract for exchange rates: one rate by id, or one rate for a timestamp query. Both
 * return a single CurrencyExchangeRateModel and neither returns a paged list.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Queries
{
    public interface ICurrencyExchangeRateQueryHandler
    {
        Task<CurrencyExchangeRateModel> HandleAsync(CurrencyExchangeRateGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<CurrencyExchangeRateModel> HandleAsync(CurrencyExchangeRateGetWithTimestampQuery query,
            CancellationToken cancellationToken = default);
    }
}

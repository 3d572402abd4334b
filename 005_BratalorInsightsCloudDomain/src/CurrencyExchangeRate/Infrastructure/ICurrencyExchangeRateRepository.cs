using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Aggregate;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Infrastructure
{
    /// <summary>
    /// Loads and saves CurrencyExchangeRate aggregates.
    /// </summary>
    public interface ICurrencyExchangeRateRepository : IAggregateRepository<CurrencyExchangeRateIdentifier, CurrencyExchangeRateAggregate, CurrencyExchangeRateModel>
    {
    }
}

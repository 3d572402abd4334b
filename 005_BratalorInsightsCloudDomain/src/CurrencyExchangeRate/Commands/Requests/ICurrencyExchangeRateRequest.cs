using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a CurrencyExchangeRateCommand can carry.
    /// </summary>
    public interface ICurrencyExchangeRateRequest : IAggregateRequest
    {
    }
}

/*
 * An empty request type that only implements the two request interfaces.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands.Requests
{
    public class CurrencyExchangeRateAddRequest : ICurrencyExchangeRateRequest, IAggregateRequest
    {
    }
}

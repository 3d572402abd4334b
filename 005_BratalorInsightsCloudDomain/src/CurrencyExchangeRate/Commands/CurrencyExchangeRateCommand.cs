/*
 * Wraps an exchange-rate request of type T together with the rate's identifier and the acting user
 * id, and hands all three to the shared AggregateCommand base. The query handler builds one of
 * these for an add request and passes a null user.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Aggregate;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Models;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Queries;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands
{
    public class CurrencyExchangeRateCommand<T> : AggregateCommand<CurrencyExchangeRateIdentifier, T>
        where T : ICurrencyExchangeRateRequest
    {
        public CurrencyExchangeRateCommand(CurrencyExchangeRateIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}

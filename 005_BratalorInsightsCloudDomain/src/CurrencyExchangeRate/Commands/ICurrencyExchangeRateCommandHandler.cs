/*
 * Write contract for currency exchange rates with a single command that adds a rate and returns
 * the resulting CurrencyExchangeRateModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Models;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands
{
    public interface ICurrencyExchangeRateCommandHandler
    {
        Task<CurrencyExchangeRateModel> HandleAsync(CurrencyExchangeRateCommand<CurrencyExchangeRateAddRequest> command, CancellationToken cancellationToken = default);
    }
}

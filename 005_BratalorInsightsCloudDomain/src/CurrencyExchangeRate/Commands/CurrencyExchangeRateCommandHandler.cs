/*
 * Creates a stored exchange rate for one day. The identifier's Id is read as a yyyyMMdd day, and
 * the web service supplies the rate for that day. The aggregate built from both is inserted
 * through the repository, and the model the repository returns is the result. The web call happens
 * before anything is written, so if it fails nothing is stored.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Aggregate;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Models;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands
{
    public class CurrencyExchangeRateCommandHandler : ICurrencyExchangeRateCommandHandler
    {
        private readonly ICurrencyExchangeRateRepository currencyExchangeRateRepository;
        private readonly ICurrencyExchangeRateWebService currencyExchangeRateWebService;
        
        public CurrencyExchangeRateCommandHandler(ICurrencyExchangeRateRepository currencyExchangeRateRepository, ICurrencyExchangeRateWebService currencyExchangeRateWebService)
        {
            this.currencyExchangeRateRepository = currencyExchangeRateRepository;
            this.currencyExchangeRateWebService = currencyExchangeRateWebService;
        }

        public async Task<CurrencyExchangeRateModel> HandleAsync(CurrencyExchangeRateCommand<CurrencyExchangeRateAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            // An invalid Id throws here, before the web service is called.
            var aggregateRequest = new CurrencyExchangeRateAddForAggregateRequest
            {
                Timestamp = this.GetTimeStampById(command.Identifier.Id)
            };
            aggregateRequest.ExchangeRate = await currencyExchangeRateWebService.GetEurRateAsync(aggregateRequest.Timestamp, cancellationToken).ConfigureAwait(false);
            var currencyExchangeRate = new CurrencyExchangeRateAggregate(command.Identifier, aggregateRequest);

            return await currencyExchangeRateRepository.InsertAsync(currencyExchangeRate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
        }

        private DateTime GetTimeStampById(string id)
        {
            // Eight digits are required first, so letters or a short id fail with the numeric
            // message. An eight-digit string whose month part is 13 passes this check and is then
            // rejected by the exact parse below.
            if (!Regex.IsMatch(id, @"^[0-9]{8}$"))
            {
                throw new ArgumentException("Id is not in numeric format.");
            }


            // Parsing is exact and culture-invariant, and yields a DateTime at midnight with
            // unspecified kind.
            if (!DateTime.TryParseExact(id, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var result))
            {
                throw new ArgumentException("Id is not in YYYYMMDD format.");
            }

            return result;
        }
    }
}

/*
 * Holds one exchange-rate reading for a currency, built from an identifier and an add request. The
 * constructor assigns the ids through private setters that validate them, then copies the rate and
 * timestamp without checks.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Aggregate
{
    public class CurrencyExchangeRateAggregate
        : IAggregate
    {
        public CurrencyExchangeRateAggregate(
            CurrencyExchangeRateIdentifier identifier,
            Commands.Requests.CurrencyExchangeRateAddForAggregateRequest request
            )
        {
            // CurrencyId is assigned first, so an invalid currency throws before Id is validated.
            CurrencyId = identifier.CurrencyId;
            Id = identifier.Id;
            ExchangeRate = request.ExchangeRate;
            Timestamp = request.Timestamp;
        }

        /// <summary>
        /// Creates an instance without running any setters, so none of the validation applies.
        /// </summary>
        CurrencyExchangeRateAggregate()
        {
        }

        string currencyId;
        [IdentifierAttribute("Currencies")]
        public string CurrencyId
        {
            get { return currencyId; }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(CurrencyId));

                // String != is an ordinal, case-sensitive comparison, so "eur" or " EUR" is
                // rejected.
                if (value != "EUR")
                {
                    throw new ArgumentException("Currency Id is not valid. The only valid currency id is EUR.");
                }

                currencyId = value;
            }
        }

        string id;
        [IdentifierAttribute("CurrencyExchangeRates")]
        public string Id
        {
            get { return id; }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        /// ExchangeRate and Timestamp are taken as given; zero, negative or default values are not
        /// rejected here.
        /// </summary>
        public decimal ExchangeRate { get; private set; }

        public DateTime Timestamp { get; private set; }
    }
}

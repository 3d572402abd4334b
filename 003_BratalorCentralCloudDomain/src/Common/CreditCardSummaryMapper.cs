/*
 * Turns a Chargify subscription credit card into the domain's card summary. On the way it
 * validates and normalizes the billing address with the injected StreetAddressValidator. It also
 * gets the gateway name and currencies for the card's gateway handle from PaymentGatewayMapper,
 * and works out an expiry flag from the card's month and year.
 */
namespace Bratalor.Central.Cloud.Domain.Common
{
    using Bratalor.Address.Domain.Common.Models;
    using Bratalor.Address.Domain.Common.Validators;
    using Bratalor.Central.Cloud.Domain.Common.Models;

    public class CreditCardSummaryMapper
    {
        private readonly StreetAddressValidator streetAddressValidator;
        private readonly PaymentGatewayMapper paymentGatewayMapper;

        public CreditCardSummaryMapper(StreetAddressValidator streetAddressValidator, PaymentGatewayMapper paymentGatewayMapper)
        {
            this.streetAddressValidator = streetAddressValidator;
            this.paymentGatewayMapper = paymentGatewayMapper;
        }

        /// <summary>
        /// A null card gives null. The flat billing fields are built into a street address first,
        /// and an address the validator rejects shows up as a null BillingAddress on the summary.
        /// </summary>
        public async Task<CreditCardSummaryModel> MapAsync(Bratalor.Chargify.Domain.Subscription.Models.SubscriptionCreditCardModel creditCardModel)
        {
            if (creditCardModel == null)
            {
                return null;
            }


            var billingAddress = new StreetAddressModel
            {
                Line1 = creditCardModel.BillingAddress,
                Line2 = creditCardModel.BillingAddress2,
                City = creditCardModel.BillingCity,
                Subdivision = creditCardModel.BillingState,
                PostalCode = creditCardModel.BillingZip,
                Country = creditCardModel.BillingCountry
            };
            if (!await streetAddressValidator.IsValidAsync(billingAddress).ConfigureAwait(false))
            {
                billingAddress = null;
            }


            // Runs after validation on whichever value is left, so an address that failed
            // validation arrives here as null.
            await streetAddressValidator.NormalizeAsync(billingAddress).ConfigureAwait(false);

            return new CreditCardSummaryModel
            {
                Id = Convert.ToString(creditCardModel.Id),
                PaymentType = creditCardModel.PaymentType,
                FirstName = creditCardModel.FirstName,
                LastName = creditCardModel.LastName,
                MaskedCardNumber = creditCardModel.MaskedCardNumber,
                CardType = creditCardModel.CardType,
                ExpirationMonth = creditCardModel.ExpirationMonth,
                ExpirationYear = creditCardModel.ExpirationYear,
                BillingAddress = billingAddress,
                GatewayId = creditCardModel.GatewayHandle,
                GatewayName = paymentGatewayMapper.GetGatewayName(creditCardModel.GatewayHandle),
                GatewayCurrencies = paymentGatewayMapper.GetGatewayCurrencies(creditCardModel.GatewayHandle),
                IsExpired = IsCardExpired(creditCardModel.ExpirationMonth, creditCardModel.ExpirationYear)
            };
        }

        /// <summary>
        /// A card counts as valid through the whole of its expiration month, measured against the
        /// current UTC date. If the current UTC month is 6 of year Y, then month 6 of Y is not
        /// expired, month 5 of Y is expired, and any month of Y+1 is not expired.
        /// </summary>
        private bool IsCardExpired(int expirationMonth, int expirationYear)
        {
            if (expirationYear > DateTime.UtcNow.Year)
            {
                return false;
            }

            if (expirationYear == DateTime.UtcNow.Year)
            {
                if (expirationMonth >= DateTime.UtcNow.Month)
                {
                    return false;
                }

                return true;
            }

            return true;
        }
    }
}

/*
 * Converts payment profile records from the ChargifyPaymentProfileModel shape into the domain's
 * PaymentProfileModel. MapAllAsync runs MapAsync on each input in turn, awaiting each before the
 * next. MapAsync first builds the billing address through the street address validator, then
 * copies card and customer fields. It asks PaymentGatewayMapper for the gateway name and
 * currencies by gateway handle, and works out expiry against the current UTC date. An address that
 * fails validation is left as null rather than stopping the mapping.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentProfile
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bratalor.Address.Domain.Common.Models;
    using Bratalor.Address.Domain.Common.Validators;
    using Bratalor.Central.Cloud.Domain.Common;
    using Bratalor.Central.Cloud.Domain.Common.Models;
    using Bratalor.Central.Cloud.Domain.PaymentProfile.Models;
    using ChargifyPaymentProfileModel = Bratalor.Chargify.Domain.PaymentProfile.Models.PaymentProfileModel;

    public class PaymentProfileMapper
    {
        private readonly StreetAddressValidator streetAddressValidator;
        private readonly PaymentGatewayMapper paymentGatewayMapper;

        public PaymentProfileMapper(StreetAddressValidator streetAddressValidator, PaymentGatewayMapper paymentGatewayMapper)
        {
            this.streetAddressValidator = streetAddressValidator;
            this.paymentGatewayMapper = paymentGatewayMapper;
        }

        /// <summary>
        /// Returns an empty list, never null, for null or empty input; otherwise maps profiles one
        /// at a time, so the output keeps the input order and validator calls never overlap.
        /// </summary>
        public async Task<IEnumerable<PaymentProfileModel>> MapAllAsync(IEnumerable<ChargifyPaymentProfileModel> chargifyPaymentProfiles)
        {
            if (chargifyPaymentProfiles == null || !chargifyPaymentProfiles.Any())
            {
                return new List<PaymentProfileModel>();
            }

            var paymentProfiles = new List<PaymentProfileModel>();

            foreach (var chargifyPaymentProfile in chargifyPaymentProfiles)
            {
                var paymentProfile = await this.MapAsync(chargifyPaymentProfile).ConfigureAwait(false);
                paymentProfiles.Add(paymentProfile);
            }

            return paymentProfiles;
        }

        /// <summary>
        /// Numeric customer and profile ids become strings via ToString. BillingAddress may be null
        /// when the validator rejects the address, and GatewayId holds the raw gateway handle.
        /// </summary>
        public async Task<PaymentProfileModel> MapAsync(ChargifyPaymentProfileModel chargifyPaymentProfile)
        {
            var billingAddress = await this.GetBillingAddressAsync(chargifyPaymentProfile).ConfigureAwait(false);

            return new PaymentProfileModel
            {
                CustomerId = chargifyPaymentProfile.CustomerId.ToString(),
                Id = chargifyPaymentProfile.Id.ToString(),
                Name = new PersonNameSummaryModel
                {
                    FirstName = chargifyPaymentProfile.FirstName,
                    LastName = chargifyPaymentProfile.LastName
                },
                MaskedCardNumber = chargifyPaymentProfile.MaskedCardNumber,
                CardType = chargifyPaymentProfile.CardType,
                ExpirationMonth = chargifyPaymentProfile.ExpirationMonth,
                ExpirationYear = chargifyPaymentProfile.ExpirationYear,
                BillingAddress = billingAddress,
                GatewayId = chargifyPaymentProfile.GatewayHandle,
                GatewayName = this.paymentGatewayMapper.GetGatewayName(chargifyPaymentProfile.GatewayHandle),
                GatewayCurrencies = this.paymentGatewayMapper.GetGatewayCurrencies(chargifyPaymentProfile.GatewayHandle),
                IsExpired = this.IsCardExpired(chargifyPaymentProfile.ExpirationMonth, chargifyPaymentProfile.ExpirationYear)
            };
        }

        /// <summary>
        /// A card counts as valid through the whole of its expiration month. With the current UTC
        /// date in month 6 of year Y: 6/Y and any month of Y+1 give false, 5/Y or any month of Y-1
        /// give true.
        /// </summary>
        private bool IsCardExpired(int? expirationMonth, int? expirationYear)
        {
            // A missing month or year is treated as expired, so incomplete card data never shows
            // as usable.
            if (expirationMonth == null || expirationYear == null)
            {
                return true;
            }

            if (expirationYear.Value > System.DateTime.UtcNow.Year)
            {
                return false;
            }
            else if (expirationYear.Value == System.DateTime.UtcNow.Year)
            {
                if (expirationMonth.Value < System.DateTime.UtcNow.Month)
                {
                    return true;
                }

                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Maps the flat billing fields onto a StreetAddressModel, with state becoming Subdivision
        /// and zip becoming PostalCode. Returns null when validation fails; otherwise it returns
        /// the same object it passed to NormalizeAsync, and any value NormalizeAsync returns is not
        /// used.
        /// </summary>
        private async Task<StreetAddressModel> GetBillingAddressAsync(ChargifyPaymentProfileModel chargifyPaymentProfile)
        {
            var address = new StreetAddressModel
            {
                Line1 = chargifyPaymentProfile.BillingAddress,
                Line2 = chargifyPaymentProfile.BillingAddress2,
                City = chargifyPaymentProfile.BillingCity,
                Country = chargifyPaymentProfile.BillingCountry,
                Subdivision = chargifyPaymentProfile.BillingState,
                PostalCode = chargifyPaymentProfile.BillingZip
            };
            var isValid = await this.streetAddressValidator.IsValidAsync(address).ConfigureAwait(false);
            if (!isValid)
            {
                return null;
            }

            // Normalization only runs after the address has passed validation.
            await this.streetAddressValidator.NormalizeAsync(address).ConfigureAwait(false);
            return address;
        }
    }
}

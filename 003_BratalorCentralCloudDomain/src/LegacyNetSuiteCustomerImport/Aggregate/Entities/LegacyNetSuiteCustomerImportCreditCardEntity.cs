/*
 * Holds one imported credit card for a customer in the import aggregate, together with the
 * Chargify payment profile ids and billing details that are attached to it later. The constructor
 * copies an add request through the property setters, so their checks run when the card is
 * created. Three Apply overloads then attach the Stripe, CyberSource USD and CyberSource EUR
 * profile ids. The Stripe overload also overwrites every billing field and CybersourceState, the
 * USD overload touches only BillingState, and the EUR overload sets only its id. The aggregate
 * finds a card by NetSuiteCustomerId and forwards these requests to it.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Aggregate.Entities
{
    public class LegacyNetSuiteCustomerImportCreditCardEntity
    {
        // Fields
        private string netSuiteCreditCardId;
        private string netSuiteCustomerId;
        private string cybersourceSubscriptionId;
        private SubsidiaryEnum netSuiteCustomerSubsidiary;

        // Constructors
        private LegacyNetSuiteCustomerImportCreditCardEntity() { }
        /// <summary>
        /// Each assignment goes through a property setter, so the RequiredStringValidator checks
        /// and the subsidiary check run here, in this order. Payment profile ids and billing fields
        /// stay null until an Apply call sets them.
        /// </summary>
        public LegacyNetSuiteCustomerImportCreditCardEntity(LegacyNetSuiteCustomerImportAddCreditCardRequest request)
        {
            NetSuiteCustomerId = request.NetSuiteCustomerId;
            NetSuiteCustomerPrimaryCurrency = request.NetSuiteCustomerPrimaryCurrency;
            NetSuiteCustomerSubsidiary = request.NetSuiteCustomerSubsidiary;

            NetSuiteCreditCardId = request.NetSuiteCreditCardId;

            CybersourceSubscriptionId = request.CybersourceSubscriptionId;
            LastFour = request.LastFour;
            CardType = request.CardType;
            ExpirationYear = request.ExpirationYear;
            ExpirationMonth = request.ExpirationMonth;
        }

        // Methods
        public void Apply(LegacyNetSuiteCustomerImportCreditCardSetChargifyStripePaymentProfileIdRequest request)
        {
            // The guard only blocks when the stored id parses as a long. For example, "12345"
            // blocks a second set, while null, empty or "abc" lets the new id replace the old one.
            if (IsLong(ChargifyStripePaymentProfileId))
            {
                throw new InvalidOperationException("ChargifyStripePaymentProfileId is already set.");
            }

            RequiredStringValidator.Validate(request.ChargifyStripePaymentProfileId, nameof(ChargifyStripePaymentProfileId));
            ChargifyStripePaymentProfileId = request.ChargifyStripePaymentProfileId;

            // Billing fields are copied as a whole, so a null in the request clears an earlier
            // value, including a BillingState set by the USD overload.
            BillingAddress = request.BillingAddress;
            BillingAddress2 = request.BillingAddress2;
            BillingCity = request.BillingCity;
            BillingCountry = request.BillingCountry;
            BillingState = request.BillingState;
            BillingZip = request.BillingZip;

            CybersourceState = request.CybersourceState;
        }
        /// <summary>
        /// Returns true only for a non-empty string that long.TryParse accepts. For example, "-42"
        /// gives true, "4.2" gives false, and "9223372036854775808" gives false because it
        /// overflows long.
        /// </summary>
        private bool IsLong(string chargifyStripePaymentProfileId)
        {
            if (string.IsNullOrEmpty(chargifyStripePaymentProfileId))
            {
                return false;
            }
            return long.TryParse(chargifyStripePaymentProfileId, out _);
        }
        /// <summary>
        /// Unlike the Stripe overload, there is no already-set guard, so a later call replaces the
        /// id. BillingState changes only when the request carries a non-empty value, which keeps
        /// the state set by the Stripe overload.
        /// </summary>
        public void Apply(LegacyNetSuiteCustomerImportCreditCardSetChargifyCyberSourceUsdPaymentProfileIdRequest request)
        {
            RequiredStringValidator.Validate(request.ChargifyCyberSourceUsdPaymentProfileId, nameof(ChargifyCyberSourceUsdPaymentProfileId));
            ChargifyCyberSourceUsdPaymentProfileId = request.ChargifyCyberSourceUsdPaymentProfileId;

            if (!string.IsNullOrEmpty(request.BillingState))
            {
                BillingState = request.BillingState;
            }
        }
        /// <summary>
        /// Sets only the EUR profile id after validation, with no already-set guard, and leaves all
        /// billing fields untouched.
        /// </summary>
        public void Apply(LegacyNetSuiteCustomerImportCreditCardSetChargifyCyberSourceEurPaymentProfileIdRequest request)
        {
            RequiredStringValidator.Validate(request.ChargifyCyberSourceEurPaymentProfileId, nameof(ChargifyCyberSourceEurPaymentProfileId));
            ChargifyCyberSourceEurPaymentProfileId = request.ChargifyCyberSourceEurPaymentProfileId;
        }

        // Properties
        public string NetSuiteCustomerId
        {
            get => netSuiteCustomerId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(NetSuiteCustomerId));
                netSuiteCustomerId = value;
            }
        }
        public string NetSuiteCreditCardId
        {
            get => netSuiteCreditCardId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(NetSuiteCreditCardId));
                netSuiteCreditCardId = value;
            }
        }
        public string CybersourceSubscriptionId
        {
            get => cybersourceSubscriptionId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(CybersourceSubscriptionId));
                cybersourceSubscriptionId = value;
            }
        }
        public string NetSuiteCustomerPrimaryCurrency { get; private set; }
        /// <summary>
        /// The setter is public, so the subsidiary rule also applies to changes made after
        /// construction. Any enum member other than the three listed throws ArgumentException and
        /// leaves the previous value in place.
        /// </summary>
        public SubsidiaryEnum NetSuiteCustomerSubsidiary
        {
            get => netSuiteCustomerSubsidiary;
            set
            {
                if (value != SubsidiaryEnum.BratalorPro &&
                    value != SubsidiaryEnum.BratalorLife &&
                    value != SubsidiaryEnum.BratalorIreland)
                {
                    throw new ArgumentException("NetSuiteCustomerSubsidiary must be BratalorPro, BratalorLife, or BratalorIreland");
                }
                netSuiteCustomerSubsidiary = value;
            }
        }

        public string ChargifyStripePaymentProfileId { get; private set; }
        public string ChargifyCyberSourceUsdPaymentProfileId { get; private set; }
        public string ChargifyCyberSourceEurPaymentProfileId { get; private set; }
        public string CardType { get; private set; }
        public string LastFour { get; private set; }
        public int? ExpirationYear { get; private set; }
        public int? ExpirationMonth { get; private set; }
        /// <summary>
        /// The billing fields have public setters, so they can change outside the Apply overloads
        /// without any validation.
        /// </summary>
        public string BillingZip { get; set; }
        public string BillingState { get; set; }
        public string CybersourceState { get; set; }
        public string BillingCountry { get; set; }
        public string BillingCity { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingAddress { get; set; }
    }
}

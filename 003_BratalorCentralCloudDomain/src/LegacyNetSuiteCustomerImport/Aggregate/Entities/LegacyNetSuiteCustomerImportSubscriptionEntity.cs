/*
 * Records one NetSuite subscription being imported, together with the Chargify subscription id it
 * maps to. The constructor copies the add request through setters that each pass the value to
 * RequiredStringValidator before storing it, so all five values are checked at creation. Only
 * ChargifySubscriptionId has a public setter, which makes it the one value that can change
 * afterwards, still through the same check.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Aggregate.Entities
{
    public class LegacyNetSuiteCustomerImportSubscriptionEntity
    {
        // Fields
        private string netSuiteCustomerId;
        private string netSuiteSubscriptionId;
        private string netSuiteSubscriptionCurrency;
        private string currency;
        private string chargifySubscriptionId;

        // Constructors
        private LegacyNetSuiteCustomerImportSubscriptionEntity() {}
        public LegacyNetSuiteCustomerImportSubscriptionEntity(LegacyNetSuiteCustomerImportAddSubscriptionRequest request)
        {
            // Assignments run through the validating setters in this order, so the customer id is
            // checked first.
            NetSuiteCustomerId = request.NetSuiteCustomerId;
            NetSuiteSubscriptionId = request.NetSuiteSubscriptionId;
            NetSuiteSubscriptionCurrency = request.NetSuiteSubscriptionCurrency;
            Currency = request.Currency;
            ChargifySubscriptionId = request.ChargifySubscriptionId;
        }

        // Properties
        public string NetSuiteCustomerId {
            get => netSuiteCustomerId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(NetSuiteCustomerId)); 
                netSuiteCustomerId = value;
            }
        }
        public string NetSuiteSubscriptionId
        {
            get => netSuiteSubscriptionId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(NetSuiteSubscriptionId));
                netSuiteSubscriptionId = value;
            }
        }
        /// <summary>
        /// NetSuiteSubscriptionCurrency and Currency are validated separately. No code here
        /// requires the two values to match.
        /// </summary>
        public string NetSuiteSubscriptionCurrency
        {
            get => netSuiteSubscriptionCurrency;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(NetSuiteSubscriptionCurrency));
                netSuiteSubscriptionCurrency = value;
            }
        }
        public string Currency
        {
            get => currency;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Currency));
                currency = value;
            }
        }
        /// <summary>
        /// The aggregate detects duplicates by NetSuiteCustomerId and NetSuiteSubscriptionId only,
        /// so changing this id through the public setter does not affect that rule.
        /// </summary>
        public string ChargifySubscriptionId
        {
            get => chargifySubscriptionId;
            set
            {
                RequiredStringValidator.Validate(value, nameof(ChargifySubscriptionId));
                chargifySubscriptionId = value;
            }
        }
    }
}

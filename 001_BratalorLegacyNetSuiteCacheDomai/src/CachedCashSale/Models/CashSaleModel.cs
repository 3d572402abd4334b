using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models
{
    /// <summary>
    /// Intended purchased can be a one-time pay
    /// or made payment for a product or recurring payment for a service.
    /// </summary>
    public class CashSaleModel : IAggregateModel
    {
        /// <summary>
        /// CustomerId with Id matches the two key members of CachedCashSaleIdentifier.
        /// </summary>
        public string CustomerId { get; set; }
        public string Id { get; set; }

        public AggregateInfoModel? AggregateInfo { get; set; }

        public string? ETag { get; set; }

        public string? Number { get; set; }

        /// <summary>
        /// Nullable for cases where the cash sale is not a recurring payment.
        /// </summary>
        public string? SubscriptionId { get; set; }

        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime SaleEffectiveDate { get; set; }

        /// <summary>
        /// Tax, SubTotal and Total are stored separately; nothing here makes Total equal SubTotal
        /// plus Tax.
        /// </summary>
        public double Tax { get; set; }

        public double SubTotal { get; set; }

        public double Total { get; set; }

        public string CustomerName { get; set; }

        public SalesOrderReferenceModel? SalesOrder { get; set; }

        /// <summary>
        /// Currency code that populated <see cref="Total"/>.
        /// </summary>
        public CurrencyReferenceModel? Currency { get; set; }

        public string? ExternalTransactionId { get; set; }

        public string? OtherReferenceNumber { get; set; }

        /// <summary>
        /// Not nullable, so an unset value reads as 0, which SubsidiaryEnum does not name.
        /// </summary>
        public SubsidiaryEnum Subsidiary { get; set; }

        public CashSaleCreditCardModel? CreditCard { get; set; }

        public string? LocationId { get; set; }

        /// <summary>
        /// Null and an empty sequence can both mean no lines, so readers should check for both.
        /// </summary>
        public IEnumerable<CashSaleItemModel>? Items { get; set; }

        /// <summary>
        /// _runRecurringPaymentScript.js from the SCIS clearly shows ACH payments being
        /// created as cash sale transactions.
        /// </summary>
        public PaymentMethodTypeEnum? PaymentMethod { get; set; }

        public string? Memo { get; set; }

        public string? BillingAddress { get; set; }

        /// <summary>
        /// Flat address text; ShippingAddressFull holds the structured form, and the two are set
        /// separately.
        /// </summary>
        public string? ShippingAdddress { get; set; }

        public AddressModel? ShippingAddressFull { get; set; }

        public AddressModel? BillingAddressFull { get; set; }

        public string? TaxId { get; set; }

        /// <summary>
        /// Null when the source sent no rate; no default of 1 is applied here.
        /// </summary>
        public double? ExchangeRate { get; set; }

        public DateTime? ShipDate { get; set; }

        public string? ShipMethod { get; set; }

        /// <summary>
        /// Declared non-nullable even though many neighbouring references are nullable, so a
        /// missing value still arrives as null.
        /// </summary>
        public ClassReferenceModel Class { get; set; }
    }
}

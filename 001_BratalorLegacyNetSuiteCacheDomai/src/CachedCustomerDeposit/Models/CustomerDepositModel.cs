/*
 * Describes a customer deposit: the customer, the sales order and class it belongs to, the payment
 * method, and the amount paid. The customer, sales order, class and payment method all use
 * ClassReferenceModel as their reference type.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Models
{
    public class CustomerDepositModel : IAggregateModel
    {
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public ClassReferenceModel Customer { get; set; }

        public ClassReferenceModel SalesOrder { get; set; }

        public ClassReferenceModel Class { get; set; }

        /// <summary>
        /// The amount is a double, so values are binary floating point rather than decimal.
        /// </summary>
        public double PaymentAmount { get; set; }

        public ClassReferenceModel PaymentMethod { get; set; }
    }
}

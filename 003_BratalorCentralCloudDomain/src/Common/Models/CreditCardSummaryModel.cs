/*
 * Holds the display fields of a stored card and has no logic, so IsExpired is set by whoever fills
 * the model rather than derived from ExpirationMonth and ExpirationYear.
 */
using System.Collections.Generic;
using Bratalor.Address.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    /// <summary>
    /// What is shown of a stored card: never the full number.
    /// </summary>
    public class CreditCardSummaryModel
    {
        public string Id { get; set; }

        public string PaymentType { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MaskedCardNumber { get; set; }

        public string CardType { get; set; }

        public int ExpirationMonth { get; set; }

        public int ExpirationYear { get; set; }

        public StreetAddressModel BillingAddress { get; set; }

        public string GatewayId { get; set; }

        public string GatewayName { get; set; }

        /// <summary>
        /// Has the same shape as PaymentGatewayMapper.GetGatewayCurrencies returns for a gateway
        /// handle.
        /// </summary>
        public IEnumerable<string> GatewayCurrencies { get; set; }

        public bool IsExpired { get; set; }
    }
}

/*
 * Domain view of a payment profile, produced by the mapper from a Chargify profile and returned by
 * the query and command handlers; CustomerId and Id are required.
 */
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Models;

public class PaymentProfileModel
{
    [Required]
    public string CustomerId { get; set; }

    /// <summary>
    /// Compared with subscription credit card ids to decide whether the profile is in use.
    /// </summary>
    [Required]
    public string Id { get; set; }

    public PersonNameSummaryModel Name { get; set; }

    public string MaskedCardNumber { get; set; }

    public string CardType { get; set; }

    public int? ExpirationMonth { get; set; }

    public int? ExpirationYear { get; set; }

    public StreetAddressModel BillingAddress { get; set; }

    public string GatewayId { get; set; }

    public string GatewayName { get; set; }

    public IEnumerable<string> GatewayCurrencies { get; set; }

    public bool IsExpired { get; set; }
}

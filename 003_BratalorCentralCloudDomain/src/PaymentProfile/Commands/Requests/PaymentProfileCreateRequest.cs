/*
 * Carries the input for creating a payment profile; the handler normalizes BillingAddress and
 * GatewayHandle, then copies these fields into the Chargify create request.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;

public class PaymentProfileCreateRequest : IPaymentProfileRequest, IAggregateRequest
{
    /// <summary>
    /// Must hold a number, because the handler parses it with long.Parse.
    /// </summary>
    [Required]
    public string CustomerId { get; set; }

    public string PaymentToken { get; set; }

    public PersonNameSummaryModel Name { get; set; }

    public string CardNumber { get; set; }

    public int? ExpirationYear { get; set; }

    public int? ExpirationMonth { get; set; }

    public string CardType { get; set; }

    public string Cvv { get; set; }

    public StreetAddressModel BillingAddress { get; set; }

    public string GatewayHandle { get; set; }
}

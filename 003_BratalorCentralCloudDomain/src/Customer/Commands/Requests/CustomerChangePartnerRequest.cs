/*
 * Request that sets how a customer partner is paid. PaymentMethod names the method, and Ach,
 * PayPal and TaxId are optional.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangePartnerRequest : ICustomerRequest, IAggregateRequest
{
    /// <summary>
    /// An enum can't be null, so [Required] here never fails and the enum's default value passes.
    /// </summary>
    [Required]
    public CustomerPartnerPaymentMethodEnum PaymentMethod { get; set; }
    public CustomerPartnerAchModel Ach { get; set; }
    public CustomerPartnerPayPalModel PayPal { get; set; }
    public string TaxId { get; set; }
}

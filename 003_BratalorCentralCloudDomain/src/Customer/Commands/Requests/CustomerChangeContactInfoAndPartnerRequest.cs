/*
 * Pairs a contact-info change and a partner change in one customer request; both parts are
 * [Required], so neither may be null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerChangeContactInfoAndPartnerRequest : ICustomerRequest, IAggregateRequest
{
    [Required]
    public CustomerChangeContactInfoRequest Customer { get; set; }

    [Required]
    public CustomerChangePartnerRequest Partner { get; set; }
}

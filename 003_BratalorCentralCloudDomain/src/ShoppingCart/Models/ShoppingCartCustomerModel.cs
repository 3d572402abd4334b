/*
 * Holds the customer attached to a cart. Name and Email carry [Required] for data-annotation
 * validation, while Id, Phone and DefaultAddress may be left unset.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

public class ShoppingCartCustomerModel
{
    public string Id { get; set; }
    [Required]
    public PersonNameSummaryModel Name { get; set; }
    [Required]
    public string Email { get; set; }
    public string Phone { get; set; }
    public StreetAddressModel DefaultAddress { get; set; }
}

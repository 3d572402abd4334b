/*
 * Carries a customer's name, email and optional phone, with Name and Email marked required. After
 * this is applied, the aggregate requires Email to equal the cart's UserEmail when one is set.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;


namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests
{
    public class ShoppingCartChangeCustomerRequest : IShoppingCartRequest, IAggregateRequest
    {
        [Required]
        public PersonNameSummaryModel Name { get; set; }

        [Required]
        public string Email { get; set; }

        public string Phone { get; set; }
    }
}

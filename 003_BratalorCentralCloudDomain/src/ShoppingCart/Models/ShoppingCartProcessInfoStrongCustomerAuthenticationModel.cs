/*
 * Carries one strong customer authentication step for a cart payment: action link, gateway payment
 * id, description, error text and callback URL.
 */
namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

public class ShoppingCartProcessInfoStrongCustomerAuthenticationModel
{
    public string ActionLink { get; set; }
    public string GatewayPaymentId { get; set; }
    public string Description { get; set; }
    public string Error { get; set; }
    public string CallBackUrl { get; set; }
}

/*
 * Paged listing request for carts, handed unchanged to the cart reader. It carries optional
 * filters by email, user id, search text, creation date range, completion, process status,
 * process-info customer id and payment token error.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;

[Identifier("ShoppingCarts")]
public class ShoppingCartGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }

    public string Email { get; set; }

    public string UserId { get; set; }

    public string SearchText { get; set; }

    public DateTime? CreatedOnOrAfter { get; set; }

    public DateTime? CreatedBefore { get; set; }

    public bool? Completed { get; set; }

    public ProcessStatusEnum? ProcessInfoStatus { get; set; }

    public string ProcessInfoCustomerId { get; set; }

    public bool? HasPaymentTokenError { get; set; }
}

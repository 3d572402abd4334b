/*
 * Paged request for the event history of one cart, keyed by Id. The handler loads that cart and
 * pages its events.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;

[Identifier("Events")]
public class ShoppingCartGetAllEventsQuery
{
    [Identifier("ShoppingCarts")]
    public string Id { get; set; }

    public PageParametersModel PageParameters { get; set; }
    public bool OrderReversed { get; set; }

    public ShoppingCartGetAllEventsQuery()
    {
        // Unless a caller sets this flag, the event reader is asked for events in non-reversed
        // order.
        OrderReversed = false;
    }
}

/*
 * Marker request for deleting all of an account's foods; it carries no data.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests
{
    public class AccountFoodRemoveAllRequest : IAccountFoodRequest, IAggregateRequest
    {
    }
}

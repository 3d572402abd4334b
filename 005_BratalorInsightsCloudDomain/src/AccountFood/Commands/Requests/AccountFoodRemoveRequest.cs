/*
 * Marker request for deleting the one account food named by the identifier.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests
{
    public class AccountFoodRemoveRequest : IAccountFoodRequest, IAggregateRequest
    {
    }
}

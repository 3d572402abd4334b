/*
 * An empty request type that implements IAccountRequest and carries no data.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountEmailTermsAndConditionsRequest : IAccountRequest
    {
    }
}

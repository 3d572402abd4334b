/*
 * Holds a customer id for the account, with no validation attribute on it.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeCustomerIdRequest : IAccountRequest
    {
        public string CustomerId { get; set; }
    }
}

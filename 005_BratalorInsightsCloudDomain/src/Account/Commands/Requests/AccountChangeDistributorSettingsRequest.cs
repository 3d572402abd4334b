/*
 * Holds a sequence of distributor settings models for the account; the sequence itself is not
 * marked Required, so it may be null.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeDistributorSettingsRequest : IAccountRequest
    {
        public IEnumerable<AccountSettingsDistributorModel> Distributors { get; set; }
    }
}

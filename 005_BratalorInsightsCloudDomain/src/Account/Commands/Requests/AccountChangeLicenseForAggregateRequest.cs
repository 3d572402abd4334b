/*
 * Carries a license in the aggregate create-license shape, plus compass settings and an
 * IgnoreCompassSettings flag. None of these is marked Required, and the constructor sets the flag
 * to false, which is also the bool default.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeLicenseForAggregateRequest : IAccountRequest
    {
        public AccountChangeLicenseForAggregateRequest()
        {
            IgnoreCompassSettings = false;
        }

        public AccountCreateLicenseForAggregateRequest License { get; set; }

        public AccountSettingsCompassModel CompassSettings { get; set; }

        public bool IgnoreCompassSettings { get; set; }
    }
}

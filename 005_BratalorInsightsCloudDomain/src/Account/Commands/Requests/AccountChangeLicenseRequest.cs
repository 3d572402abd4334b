/*
 * Carries a license in the id-based create shape and compass settings in the create-settings
 * shape; neither is marked Required.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeLicenseRequest : IAccountRequest
    {
        public AccountCreateLicenseRequest License { get; set; }

        public AccountCreateSettingsCompassRequest CompassSettings { get; set; }
    }
}

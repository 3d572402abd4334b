/*
 * Groups the compass settings sent when an account is created.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountCreateSettingsRequest
    {
        public AccountCreateSettingsCompassRequest CompassSettings { get; set; }
    }
}

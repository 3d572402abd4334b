/*
 * Holds compass settings for an account; the value is not marked Required and may be null.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeCompassSettingsRequest : IAccountRequest
    {
        public AccountSettingsCompassModel CompassSettings { get; set; }
    }
}

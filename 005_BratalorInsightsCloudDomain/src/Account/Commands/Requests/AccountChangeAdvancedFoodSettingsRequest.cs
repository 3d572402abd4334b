/*
 * Holds advanced food settings for an account; nothing is marked Required, so the value may be
 * null.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeAdvancedFoodSettingsRequest : IAccountRequest
    {
        public AccountSettingsAdvancedFoodModel AdvancedFoodSettings { get; set; }
    }
}

/*
 * Communication channels. Email is 0 and the default, and Text is 1.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    public enum AccountSettingsCommunicationPreferenceMethodEnum
    {
        Email,
        Text
    }
}

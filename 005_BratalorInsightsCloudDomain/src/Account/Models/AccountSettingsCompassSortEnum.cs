/*
 * Sort keys for Compass lists. Name has value 0 and is the default.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    public enum AccountSettingsCompassSortEnum
    {
        Name,
        Score,
        Energetic,
        Emotional,
        Functional
    }
}

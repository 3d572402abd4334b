namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Queries
{
    /// <summary>
    /// Oh sreferralcode get all from cache query.
    /// </summary>
    public class JalrezaReferralCodeGetAllFromCacheQuery
    {
    }
}

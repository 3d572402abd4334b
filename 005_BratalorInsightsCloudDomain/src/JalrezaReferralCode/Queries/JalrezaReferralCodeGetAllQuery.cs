namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Queries
{
    /// <summary>
    /// Oh sreferralcode get all query.
    /// </summary>
    public class JalrezaReferralCodeGetAllQuery
    {
    }
}

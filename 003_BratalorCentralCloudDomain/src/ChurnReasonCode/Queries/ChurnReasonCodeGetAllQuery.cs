namespace Bratalor.Central.Cloud.Domain.ChurnReasonCode.Queries
{
    /// <summary>
    /// Asks for every churn reason code.
    /// </summary>
    public class ChurnReasonCodeGetAllQuery
    {
    }
}

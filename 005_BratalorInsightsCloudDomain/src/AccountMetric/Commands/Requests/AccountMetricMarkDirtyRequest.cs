namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests
{
    /// <summary>
    /// Defines the <see cref="AccountMetricMarkDirtyRequest" />
    /// </summary>
    public class AccountMetricMarkDirtyRequest : IAccountMetricRequest
    {
    }
}

/*
 * Empty request that triggers a full recompute of an account's metrics.
 */
namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests
{
    public class AccountMetricAddOrChangeRequest : IAccountMetricRequest
    {
    }
}

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface ICustomerPortalConfiguration
    {
        /// <summary>
        /// Root address of the customer portal.
        /// </summary>
        string BaseUrl { get; }
    }
}

/*
 * Configuration contract exposing the base URL of the content delivery network.
 */
namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface ICdnConfiguration
    {
        string BaseUrl { get; }
    }
}

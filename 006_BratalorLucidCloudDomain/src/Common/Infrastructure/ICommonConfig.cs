/*
 * Environment settings: whether this is production, and the customer portal base URL.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface ICommonConfig
{
    bool IsProduction { get; }

    string CustomerPortalBaseUrl { get; }
}

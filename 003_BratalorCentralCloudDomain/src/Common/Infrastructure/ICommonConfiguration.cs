/*
 * Read-only application settings, mostly strings: base URLs, Chargify gateway handles per
 * currency, payment-plan product identifiers and a store promotion id, plus one production flag.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

public interface ICommonConfiguration
{
    string ApiBaseUrl { get; }
    string InsightsCustomerPortalBaseUrl { get; }
    string ChargifyDefaultGatewayHandle { get; }
    string ChargifyCyberSourceUsdGatewayHandle { get; }
    string ChargifyCyberSourceEurGatewayHandle { get; }
    bool IsProduction { get; }
    string ChargifyPaymentPlanProductId { get; }
    string ChargifyPaymentPlanProductHandle { get; }
    string StoreBaseUrl { get; }
    string StoreDefaultLucidBusinessPromotionId { get; }
}

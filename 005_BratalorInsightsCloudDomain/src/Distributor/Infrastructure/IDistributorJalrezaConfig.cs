/*
 * Exposes read-only settings for a distributor's Jalreza integration: a distributor id, an API
 * base address and access token, and a store base address. It also holds a product category id,
 * the purchase option ids and the lowest quantity per packet for custom Pak.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure
{
    #pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorJalrezaConfig
    #pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        string DistributorId { get; }
        string BaseApiAddress { get; }
        string ApiAccessToken { get; }
        string PakCompatableDistributorProductCateogryId { get; }
        IEnumerable<string> CustomPakPurchaseOptionIds { get; }
        int CustomPakLowestQuantityPerPacket { get; }
        string StoreBaseAddress { get; }
    }
}

/*
 * One pak entry: an integer product code and quantity, serialized as productcode and qty.
 */
using Newtonsoft.Json;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class JalrezaPakProduct
    {
        [JsonProperty("productcode")] public int ProductId { get; set; }
        [JsonProperty("qty")] public int Quantity { get; set; }
    }
}

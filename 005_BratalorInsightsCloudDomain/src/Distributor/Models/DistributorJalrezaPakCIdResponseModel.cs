/*
 * Holds a JSON reply whose lowercase keys status, cid and message bind to string properties
 * through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class DistributorJalrezaPakCIdResponseModel
    {
        [JsonProperty("status")] public string Status { get; set; } = default!;
        [JsonProperty("cid")] public string Cid { get; set; } = default!;
        [JsonProperty("message")] public string Message { get; set; } = default!;
    }
}

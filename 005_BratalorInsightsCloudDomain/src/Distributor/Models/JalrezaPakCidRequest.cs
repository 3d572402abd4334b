/*
 * JSON request body holding three time-of-day product lists (morning, noon, evening), nutrients
 * text, a client name and a source. Newtonsoft.Json writes ClientName under the key name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class JalrezaPakCidRequest
    {
        [JsonProperty("morning")] public List<JalrezaPakProduct>? Morning { get; set; }
        [JsonProperty("noon")] public List<JalrezaPakProduct>? Noon { get; set; }
        [JsonProperty("evening")] public List<JalrezaPakProduct>? Evening { get; set; }
        [JsonProperty("nutrients")] public string? Nutrients { get; set; }
        [JsonProperty("name")] public string? ClientName { get; set; }
        [JsonProperty("source")] public string? Source { get; set; }
    }
}

using System.Collections;
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Orchestration;

/// <summary>Reading helpers shared by the Insights readers.</summary>
public static class InsightsRead
{
    /// <summary>
    /// Summaries (parent ids from the path, Id, ETag, BlobLastModifiedDate) of the documents whose path starts with
    /// the prefix (and lie in the collection, when given), modified on or after the date.
    /// </summary>
    public static PagedResult<TSummary> Summaries<TSummary>(DocumentStore store, string prefix, DateTime? modifiedOnOrAfter,
        PageParametersModel page, string collection = null)
    {
        var documents = store.Collection(collection ?? prefix.TrimEnd('/').Split('/')[^1])
            .Where(d => d.Path.StartsWith(prefix) && (modifiedOnOrAfter == null || d.AggregateInfo.LastModifiedDate >= modifiedOnOrAfter))
            .Select(d =>
            {
                var summary = new JObject { ["Id"] = d.Id, ["ETag"] = d.ETag, ["BlobLastModifiedDate"] = d.AggregateInfo.LastModifiedDate };
                var segments = d.Path.Split('/');
                for (var i = 0; i + 3 < segments.Length; i += 2)
                    summary[segments[i].TrimEnd('s') + "Id"] = segments[i + 1];
                return summary;
            }).ToList();
        return Page<TSummary>(documents, page);
    }

    private static PagedResult<T> Page<T>(IReadOnlyList<JObject> items, PageParametersModel page)
    {
        var offset = int.TryParse(page?.ContinuationToken, out var start) ? start : 0;
        var max = page?.MaxItemCount ?? 100;
        return new PagedResult<T>
        {
            Items = items.Skip(offset).Take(max).Select(StoreJson.ToObject<T>).ToList(),
            ContinuationToken = offset + max < items.Count ? (offset + max).ToString() : null,
            Count = items.Count,
        };
    }
}

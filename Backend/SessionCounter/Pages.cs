using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.SessionCounter;

public static class Pages
{
    /// <summary>One page of the documents as models; the continuation token is the offset of the next page.</summary>
    public static PagedResult<T> Page<T>(IEnumerable<StoredDocument> documents, PageParametersModel page)
    {
        var list = documents.ToList();
        var offset = int.TryParse(page?.ContinuationToken, out var start) ? start : 0;
        var max = page?.MaxItemCount ?? 100;
        return new PagedResult<T>
        {
            Items = list.Skip(offset).Take(max).Select(d => d.ToModel<T>()).ToList(),
            ContinuationToken = offset + max < list.Count ? (offset + max).ToString() : null,
            Count = list.Count,
        };
    }

    /// <summary>The documents under the path prefix, newest month first (month ids are month numbers), so that a page of one is the latest month.</summary>
    public static IEnumerable<StoredDocument> NewestFirst(DocumentStore store, string collection, string prefix) =>
        store.Collection(collection).Where(d => d.Path.StartsWith(prefix)).OrderByDescending(d => int.TryParse(d.Id, out var month) ? month : 0);
}

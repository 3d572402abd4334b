// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): paging, copying and change stamps shared by the in-memory clients.
using Bratalor.Compass.WebClient.Domain.Common;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Compass.WebClient.Domain;

internal static class StoreHelpers
{
    // The continuation token is the offset of the next page.
    public static PagedResult<T> Page<T>(IEnumerable<T> items, PageParametersModel page)
    {
        var list = items.ToList();
        int skip = int.TryParse(page?.ContinuationToken, out var s) ? s : 0;
        int take = page?.MaxItemCount ?? 100;
        var pageItems = list.Skip(skip).Take(take).ToList();
        return new PagedResult<T> { Items = pageItems, Count = pageItems.Count, ContinuationToken = skip + take < list.Count ? (skip + take).ToString() : null };
    }

    public static EntityActivityDto Touch(EntityActivityDto activity)
    {
        var now = DateTimeOffset.UtcNow;
        activity ??= new EntityActivityDto { CreatedDate = now };
        activity.LastModifiedDate = now;
        return activity;
    }

    public static T Copy<T>(object source) => source == null ? default : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
}

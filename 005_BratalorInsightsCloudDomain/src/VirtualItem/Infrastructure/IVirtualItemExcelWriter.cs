/*
 * Declares a synchronous writer that turns virtual item models, plus metadata items, into a file
 * returned as a byte array.
 */
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;

public interface IVirtualItemExcelWriter
{
    byte[] GetFileAsBytes(
        IEnumerable<VirtualItemModel> virtualItems,
        IEnumerable<MetadataItemModel> metadata);
}

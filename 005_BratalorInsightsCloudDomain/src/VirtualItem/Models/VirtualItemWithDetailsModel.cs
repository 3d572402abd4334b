using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Vector.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Models
{
    /// <summary>
    /// Detail view of a virtual item. It bundles the full record with summaries of related items
    /// and the vectors that contain it. Only VirtualItem is marked Required, so the three lists may
    /// be null rather than empty when nothing is related.
    /// </summary>
    public class VirtualItemWithDetailsModel
    {
        /// <summary>
        ///     Virtual Item
        /// </summary>
        [Required]
        public VirtualItemModel VirtualItem { get; set; }

        /// <summary>
        ///     Virtual Item Collections
        /// </summary>
        public IEnumerable<VirtualItemSummaryModel> Collections { get; set; }

        /// <summary>
        ///     Virtual Item collection items
        /// </summary>
        public IEnumerable<VirtualItemSummaryModel> CollectionItems { get; set; }

        /// <summary>
        ///     Vectors containing this VirtualItem
        /// </summary>
        public IEnumerable<VectorItemModel> Vectors { get; set; }
    }
}

/*
 * Query parameters for listing vectors, filtered by one item id, a set of item ids or item id
 * prefixes. The constructor turns paging on unless a caller sets Paged to false.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Vector.Queries
{
    [Identifier("Vectors")]
    public class VectorGetAllQuery
    {
        public VectorGetAllQuery()
        {
            this.Paged = true;
        }
        public PageParametersModel PageParameters { get; set; }
        public IEnumerable<string> ItemIdPrefixes { get; set; }
        public string ItemId { get; set; }
        public IEnumerable<string> ItemIds { get; set; }
        public bool Paged { get; set; }
    }
}

/*
 * Query parameters for the items of one vector item id. Paging is on by default, and page
 * parameters are optional.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Vector.Queries
{
    public class VectorGetItemsQuery
    {
        public VectorGetItemsQuery()
        {
            this.Paged = true;
        }
        public PageParametersModel PageParameters { get; set; }
        public string ItemId { get; set; }
        public bool Paged { get; set; }
    }
}

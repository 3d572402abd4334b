/*
 * Query data carrying one item id and the page parameters for a paged read.
 */
namespace Bratalor.Insights.Cloud.Domain.Vector.Queries
{
    using ZettaVision.CloudCore.Domain.Models;

    public class VectorItemGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public string ItemId { get; set; }
    }
}

/*
 * Paging parameters with an optional ItemId filter for listing contraindication items; no paging
 * default is set.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Queries
{
    public class ContraindicationItemGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public string ItemId { get; set; }
    }
}

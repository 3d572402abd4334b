/*
 * Stored vector aggregate linking two item ids, which VectorItemIdParser reads. GetVectorItemId
 * checks both ends, so either order is matched.
 */
namespace Bratalor.Insights.Cloud.Domain.Vector.Models
{
    using ZettaVision.CloudCore.Domain.Models;

    public class VectorModel : IAggregateModel
    {
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public string Item1Id { get; set; }

        public string Item2Id { get; set; }
    }
}

/*
 * Carries the single id used to look up one vector.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Vector.Queries
{
    public class VectorGetByIdQuery
    {
        [Identifier("Vectors")]
        public string Id { get; set; }
    }
}

/*
 * Carries the single Id used to look up one contraindication.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Queries
{
    public class ContraindicationGetByIdQuery
    {
        [IdentifierAttribute("Contraindications")]
        public string Id { get; set; }
    }
}

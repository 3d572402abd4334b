/*
 * Carries the Id of one software product and a language for fetching it.
 */
namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class SoftwareProductGetByIdQuery
    {
        [Identifier("SoftwareProducts")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}

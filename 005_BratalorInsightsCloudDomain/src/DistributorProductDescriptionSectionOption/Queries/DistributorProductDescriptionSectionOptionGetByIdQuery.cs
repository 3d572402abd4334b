using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries
{
    /// <summary>
    /// One option by id, with its name translated into Language when given.
    /// </summary>
    public class DistributorProductDescriptionSectionOptionGetByIdQuery
    {
        [Identifier("DistributorProductDescriptionSectionOptions")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}

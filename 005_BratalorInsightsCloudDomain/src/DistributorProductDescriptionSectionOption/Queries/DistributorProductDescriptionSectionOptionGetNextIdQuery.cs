using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries
{
    /// <summary>
    /// Asks for the id a new option gets.
    /// </summary>
    [Identifier("DistributorProductDescriptionSectionOptions")]
    public class DistributorProductDescriptionSectionOptionGetNextIdQuery
    {
    }
}

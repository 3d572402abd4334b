using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries
{
    /// <summary>
    /// Asks for the id a new option gets.
    /// </summary>
    [Identifier("VirtualItemDescriptionSectionOptions")]
    public class VirtualItemDescriptionSectionOptionGetNextIdQuery
    {
    }
}

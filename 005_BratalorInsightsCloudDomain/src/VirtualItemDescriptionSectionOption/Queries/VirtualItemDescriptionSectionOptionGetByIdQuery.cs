using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries
{
    /// <summary>
    /// One option by id, with its name translated into Language when given.
    /// </summary>
    public class VirtualItemDescriptionSectionOptionGetByIdQuery
    {
        [Identifier("VirtualItemDescriptionSectionOptions")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}

/*
 * Carries a nullable archived flag and page parameters but no language. The class-level Identifier
 * attribute ties it to the VirtualItemDescriptionSectionOptions identifier.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries
{
    /// <summary>
    /// One page of stored options, untranslated.
    /// </summary>
    [Identifier("VirtualItemDescriptionSectionOptions")]
    public class VirtualItemDescriptionSectionOptionGetAllForReaderQuery
    {
        public bool? Archived { get; set; }

        public PageParametersModel PageParameters { get; set; }
    }
}

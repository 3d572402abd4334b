/*
 * Asks the reader for one page of stored section options with an optional archive filter. The
 * query handler repeats it page by page to build the full list.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries
{
    /// <summary>
    /// One page of stored options, untranslated.
    /// </summary>
    [Identifier("DistributorProductDescriptionSectionOptions")]
    public class DistributorProductDescriptionSectionOptionGetAllForReaderQuery
    {
        public bool? Archived { get; set; }

        /// <summary>
        /// The handler sends a null continuation token first and then each page's returned token.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }
    }
}

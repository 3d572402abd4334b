using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Migration.Models
{
    /// <summary>
    /// Legacy library, identified by Id.
    /// </summary>
    public class LegacyLibraryModel
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Items of this library. Each one carries its own DistributorId.
        /// </summary>
        public IEnumerable<LegacyLibraryItemModel> Items { get; set; }

    }
}

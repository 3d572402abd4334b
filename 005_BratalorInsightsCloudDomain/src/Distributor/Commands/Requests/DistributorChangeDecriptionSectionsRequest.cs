using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for the description sections of a distributor.
    /// </summary>
    public class DistributorChangeDecriptionSectionsRequest : IDistributorRequest
    {
        /// <summary>
        /// IDs of the description sections.
        /// </summary>
        public IEnumerable<string> DescriptionSectionIds { get; set; }
    }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets a legacy distributor by id
    /// </summary>
    public class LegacyDistributorGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id of the distributor
        /// </summary>
        public string Id { get; set; }
    }
}

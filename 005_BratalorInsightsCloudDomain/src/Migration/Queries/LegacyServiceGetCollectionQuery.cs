using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets all legacy serviceCollections
    /// </summary>
    public class LegacyServiceGetCollectionQuery
    {
    }
}

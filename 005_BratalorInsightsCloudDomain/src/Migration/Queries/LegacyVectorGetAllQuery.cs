using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets all legacy vectors
    /// </summary>
    public class LegacyVectorGetAllQuery
    {
    }
}

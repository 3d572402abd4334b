using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets all legacy services
    /// </summary>
    public class LegacyServiceGetAllQuery
    {
    }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets all legacy distributors
    /// </summary>
    public class LegacyDistributorGetAllSummariesQuery
    { 
    }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Migration.Queries
{
    /// <summary>
    /// Gets all legacy foods
    /// </summary>
    public class LegacyFoodGetAllQuery
    {
    }
}

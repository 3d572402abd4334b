/*
 * Wraps a list query whose page gets matching user records attached.
 */
namespace Bratalor.Insights.Cloud.Domain.Administrator.Queries
{
    public class AdministratorGetAllWithDetailsQuery
    {
        public AdministratorGetAllQuery Query { get; set; }
    }
}

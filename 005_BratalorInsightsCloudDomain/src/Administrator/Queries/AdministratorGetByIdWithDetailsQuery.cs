/*
 * Wraps a by-id query whose result is paired with its user.
 */
namespace Bratalor.Insights.Cloud.Domain.Administrator.Queries
{
    public class AdministratorGetByIdWithDetailsQuery
    {
        public AdministratorGetByIdQuery Query { get; set; }
    }
}

/*
 * Names the user whose administrator is wanted; the handler rejects empty values.
 */
namespace Bratalor.Insights.Cloud.Domain.Administrator.Queries
{
    public class AdministratorGetByUserIdQuery
    {
        public string UserId { get; set; }
    }
}

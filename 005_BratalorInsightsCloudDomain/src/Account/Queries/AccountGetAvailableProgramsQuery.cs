/*
 * Request object carrying an Id and a Language string.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetAvailableProgramsQuery
    {
        public string Id { get; set; }

        public string Language { get; set; }
    }
}

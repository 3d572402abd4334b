/*
 * Request object carrying an Id and a Language string, neither marked Required.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetSettingsWithDetailsQuery
    {
        public string Id { get; set; }

        public string Language { get; set; }
    }
}

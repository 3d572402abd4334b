/*
 * Carries the customer-portal link built by the URL query handler.
 */
namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Models
{
    public class ClientArticleUrlModel
    {
        public string Url { get; set; }
    }
}

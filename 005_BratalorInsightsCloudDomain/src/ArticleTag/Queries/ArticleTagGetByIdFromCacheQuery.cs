/*
 * Carries the id to search for in the cached tag list.
 */
namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Queries
{
    public class ArticleTagGetByIdFromCacheQuery
    {
        public string Id { get; set; }
    }
}

/*
 * Supplies the next article tag id as a string, asynchronously and cancellable.
 */
using System.Threading.Tasks;
using System.Threading;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Infrastructure
{
    public interface IArticleTagIdGenerator
    {
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
    }
}

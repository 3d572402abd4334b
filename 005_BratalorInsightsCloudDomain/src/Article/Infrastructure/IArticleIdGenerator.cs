/*
 * Supplies the next article id as a string, asynchronously and cancellable.
 */
using System.Threading.Tasks;
using System.Threading;

namespace Bratalor.Insights.Cloud.Domain.Article.Infrastructure
{
    public interface IArticleIdGenerator
    {
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
    }
}

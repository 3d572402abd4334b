/*
 * Loads the base email template as one string, asynchronously and cancellably, taking no other
 * arguments.
 */
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IBaseEmailTemplateReader
    {
        Task<string> GetAsStringAsync(CancellationToken cancellationToken = default);
    }
}

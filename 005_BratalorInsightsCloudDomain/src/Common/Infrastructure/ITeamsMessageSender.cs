/*
 * Message-sending contract in which every message carries a context string and a
 * TeamsMessageLevelEnum level. One overload sends a text message, and the other sends an arbitrary
 * object.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface ITeamsMessageSender
    {
        Task SendAsync(string context, TeamsMessageLevelEnum level, string message,
            CancellationToken cancellationToken = default);

        Task SendObjectAsJsonAsync(string context, TeamsMessageLevelEnum level, object message,
            CancellationToken cancellationToken = default);
    }
}

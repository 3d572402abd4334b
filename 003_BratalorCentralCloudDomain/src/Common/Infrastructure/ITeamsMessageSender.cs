/*
 * Sends a message with a context string and an Error or Info level. One method takes the message
 * as a string, the other as any object.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

public interface ITeamsMessageSender
{
    Task SendAsync(string context, TeamsMessageLevelEnum level, string message, CancellationToken cancellationToken = default);
    Task SendObjectAsJsonAsync(string context, TeamsMessageLevelEnum level, object message, CancellationToken cancellationToken = default);
}

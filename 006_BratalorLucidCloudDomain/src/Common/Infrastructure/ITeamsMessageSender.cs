/*
 * Posts a message tagged with a context and an Error or Info level. The message is sent either as
 * a string or as an object serialized to JSON.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface ITeamsMessageSender
{
    Task SendAsync(string context, TeamsMessageLevelEnum level, string message, CancellationToken cancellationToken = default);
    Task SendObjectAsJsonAsync(string context, TeamsMessageLevelEnum level, object message, CancellationToken cancellationToken = default);
}

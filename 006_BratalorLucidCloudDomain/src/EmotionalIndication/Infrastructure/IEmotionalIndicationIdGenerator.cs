/*
 * Supplies the next emotional indication id, with no scoping argument.
 */
namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Infrastructure;

public interface IEmotionalIndicationIdGenerator
{
    Task<string> GetNextIdAsync(
        CancellationToken cancellationToken = default);
}

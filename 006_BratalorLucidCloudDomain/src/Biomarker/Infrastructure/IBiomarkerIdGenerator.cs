/*
 * Produces the next biomarker id, with no account scope.
 */
namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Infrastructure;

public interface IBiomarkerIdGenerator
{
    Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
}

/*
 * Write side for biomarkers with three requests: create, change, and a separate change-published
 * request. Each one returns the resulting BiomarkerModel.
 */
namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Commands;

using Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;

public interface IBiomarkerCommandHandler
{
    Task<BiomarkerModel> HandleAsync(
        BiomarkerCommand<BiomarkerCreateRequest> command,
        CancellationToken cancellationToken = default);

    Task<BiomarkerModel> HandleAsync(
        BiomarkerCommand<BiomarkerChangeRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The published state changes through its own request rather than through the general change
    /// request.
    /// </summary>
    Task<BiomarkerModel> HandleAsync(
        BiomarkerCommand<BiomarkerChangePublishedRequest> command,
        CancellationToken cancellationToken = default);
}

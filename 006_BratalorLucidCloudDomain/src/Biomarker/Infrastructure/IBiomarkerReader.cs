/*
 * Narrow read access to biomarkers: one lookup by id and one paged listing, each selected by the
 * query type passed in.
 */
namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Infrastructure;

using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;

public interface IBiomarkerReader
{
    Task<BiomarkerModel> HandleAsync(
        BiomarkerGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<BiomarkerModel>> HandleAsync(
        BiomarkerGetAllQuery query,
        CancellationToken cancellationToken = default);
}

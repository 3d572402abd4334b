/*
 * Reads biomarkers from LucidStore without calculated properties or extra filters, either by id
 * through QueryFilter or as a page from LucidQuery.Find.
 */
using Bratalor.Lucid.Cloud.Domain.Biomarker.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Biomarker;

public class BiomarkerReader : IBiomarkerReader
{
    private readonly LucidStore store;

    public BiomarkerReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<BiomarkerModel> HandleAsync(BiomarkerGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<BiomarkerModel>(store, query));

    /// <summary>
    /// No predicate or order is passed, so the result depends only on how Find applies the query.
    /// </summary>
    public Task<PagedResult<BiomarkerModel>> HandleAsync(BiomarkerGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<BiomarkerModel>(store, query));
}

/*
 * Serves Central agreements from the CentralStore. The reader answers lookups by id, by id and
 * version, and filtered lists. The repository persists agreement aggregates through the
 * VersionedRepository base rather than the plain AggregateRepository.
 */
using Bratalor.Central.Cloud.Domain.Agreement.Aggregate;
using Bratalor.Central.Cloud.Domain.Agreement.Commands;
using Bratalor.Central.Cloud.Domain.Agreement.Infrastructure;
using Bratalor.Central.Cloud.Domain.Agreement.Models;
using Bratalor.Central.Cloud.Domain.Agreement.Queries;
using Backend.Central.Common;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.Agreement;

/// <summary>
/// In list queries, BlobModifiedOnOrAfter is named in LucidQuery.Without and applied by the
/// predicate as an inclusive bound on LucidQuery.Modified. A bound of 10:00 keeps an agreement
/// modified at exactly 10:00, and a null bound keeps every agreement.
/// </summary>
public class AgreementReader : IAgreementReader
{
    private readonly CentralStore store;

    public AgreementReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<AgreementModel> HandleAsync(AgreementGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AgreementModel>(store, query));

    /// <summary>The store is in memory, so the stored agreement is as fresh as any cached copy.</summary>
    public Task<AgreementModel> HandleAsync(AgreementGetByIdWithCacheQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AgreementModel>(store, query));

    /// <summary>
    /// A request that names a version is answered by Versions.Get rather than by
    /// QueryFilter.GetById.
    /// </summary>
    public Task<AgreementModel> HandleAsync(AgreementGetByIdAndVersionQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(Versions.Get<AgreementModel>(store, query));

    /// <summary>BlobModifiedOnOrAfter is the time the agreement was last changed.</summary>
    public Task<PagedResult<AgreementModel>> HandleAsync(AgreementGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<AgreementModel>(store, LucidQuery.Without(query, nameof(query.BlobModifiedOnOrAfter)),
            m => query.BlobModifiedOnOrAfter == null || LucidQuery.Modified(m) >= query.BlobModifiedOnOrAfter));
}

public class AgreementRepository : VersionedRepository<AgreementIdentifier, AgreementAggregate, AgreementModel>, IAgreementRepository
{
    public AgreementRepository(CentralStore store)
        : base(store)
    {
    }
}

/*
 * Serves reads and writes of terms-and-conditions agreements from the shared InsightsStore. The
 * reader answers each query type by calling a common helper synchronously and wrapping the result
 * in a completed task: QueryFilter.GetById for lookups by id, Versions.Get for one version, and
 * InsightsReading.Find for paged lists. Writes go through the repository, which takes all its
 * behaviour from VersionedRepository over the same store type.
 */
using Backend.Host;
using Backend.Insights.Common;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Aggregate;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Models;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.TermsAndConditionsAgreement;

public class TermsAndConditionsAgreementReader : ITermsAndConditionsAgreementReader
{
    private readonly InsightsStore store;

    public TermsAndConditionsAgreementReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<TermsAndConditionsAgreementModel>(store, query));

    /// <summary>
    /// This goes through the same QueryFilter.GetById call as the plain by-id query, and the reader
    /// adds no caching of its own.
    /// </summary>
    public Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdWithCacheQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<TermsAndConditionsAgreementModel>(store, query));

    /// <summary>
    /// Id and version are resolved together by Versions.Get.
    /// </summary>
    public Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdAndVersionQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(Versions.Get<TermsAndConditionsAgreementModel>(store, query));

    public Task<PagedResult<TermsAndConditionsAgreementModel>> HandleAsync(TermsAndConditionsAgreementGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<TermsAndConditionsAgreementModel>(store, query));
}

/// <summary>
/// This class has no members of its own, so storage and versioning come entirely from
/// VersionedRepository, keyed by TermsAndConditionsAgreementIdentifier.
/// </summary>
public class TermsAndConditionsAgreementRepository : VersionedRepository<TermsAndConditionsAgreementIdentifier, TermsAndConditionsAgreementAggregate, TermsAndConditionsAgreementModel>, ITermsAndConditionsAgreementRepository
{
    public TermsAndConditionsAgreementRepository(InsightsStore store)
        : base(store)
    {
    }
}

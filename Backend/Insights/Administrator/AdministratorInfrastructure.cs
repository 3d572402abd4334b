/*
 * Handles administrator storage for the Insights service. Ids are numbered from the shared
 * IdSequence, lookups run over the Insights store, and writes go through the generic aggregate
 * repository with IAdministratorRequest.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Administrator.Aggregate;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Administrator.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Administrator;

public class AdministratorIdGenerator : IAdministratorIdGenerator
{
    private readonly IdSequence ids;

    public AdministratorIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// All administrators share one counter, kept apart from the Accounts counter. Its first call
    /// gives "1" even after account ids have been issued, and no number is skipped because no
    /// pass-over list is given.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Administrators");
}

public class AdministratorReader : IAdministratorReader
{
    private readonly InsightsStore store;

    public AdministratorReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AdministratorModel>(store, query));

    /// <summary>
    /// With no Email, the convention's lookup is used on its own. With an Email, administrators are
    /// kept only when their contact email matches it ignoring case, so ABC matches abc, and an
    /// administrator with no ContactInfo never matches.
    /// </summary>
    public Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(query.Email == null ? InsightsReading.Find<AdministratorModel>(store, query)
            : InsightsReading.Find<AdministratorModel>(store, query, all => all.Where(a => string.Equals(a.ContactInfo?.Email, query.Email, StringComparison.OrdinalIgnoreCase))));
}

/// <summary>
/// Writes administrators through the generic aggregate repository into the Insights store.
/// </summary>
public class AdministratorRepository : AggregateRepository<AdministratorIdentifier, AdministratorAggregate, AdministratorModel, IAdministratorRequest>, IAdministratorRepository
{
    public AdministratorRepository(InsightsStore store)
        : base(store)
    {
    }
}

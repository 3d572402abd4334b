/*
 * Serves Central administrators out of the CentralStore. The reader answers single and list
 * queries, and the repository loads and saves administrator aggregates through the generic
 * AggregateRepository base. The id generator hands out new ids from an IdSequence.
 */
using Bratalor.Central.Cloud.Domain.Administrator.Aggregate;
using Bratalor.Central.Cloud.Domain.Administrator.Commands;
using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.Administrator;

/// <summary>
/// For list queries, Email and Roles are named in LucidQuery.Without and then tested by the
/// predicate. A null Email matches everyone; otherwise the contact e-mail must equal it ignoring
/// case, and an administrator with no ContactInfo fails. A null or empty Roles matches everyone;
/// otherwise at least one role must be shared. For example, query roles A and B match an
/// administrator holding B and C, and one with null Roles never matches.
/// </summary>
public class AdministratorReader : IAdministratorReader
{
    private readonly CentralStore store;

    public AdministratorReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AdministratorModel>(store, query));

    /// <summary>Email is the contact e-mail (any case); Roles matches an administrator holding any of them.</summary>
    public Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<AdministratorModel>(store, LucidQuery.Without(query, nameof(query.Email), nameof(query.Roles)),
            m => (query.Email == null || string.Equals(m.ContactInfo?.Email, query.Email, StringComparison.OrdinalIgnoreCase))
                && (query.Roles?.Any() != true || m.Roles?.Intersect(query.Roles).Any() == true)));
}

public class AdministratorRepository : AggregateRepository<AdministratorIdentifier, AdministratorAggregate, AdministratorModel, IAdministratorRequest>, IAdministratorRepository
{
    public AdministratorRepository(CentralStore store)
        : base(store)
    {
    }
}

public class AdministratorIdGenerator : IAdministratorIdGenerator
{
    private readonly IdSequence ids;

    public AdministratorIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// Every id comes from the sequence named "Central/Administrators", so all administrator ids
    /// share that one counter.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync("Central/Administrators");
}

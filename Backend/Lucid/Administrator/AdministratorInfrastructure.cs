/*
 * Persists administrators and issues their ids: the repository is AggregateRepository typed by
 * identifier, aggregate, model and request interface over LucidStore, and the generator asks
 * IdSequence for the next id.
 */
using Bratalor.Lucid.Cloud.Domain.Administrator.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands;
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Administrator;

public class AdministratorRepository : AggregateRepository<AdministratorIdentifier, AdministratorAggregate, AdministratorModel, IAdministratorRequest>, IAdministratorRepository
{
    public AdministratorRepository(LucidStore store)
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
    /// Uses one fixed key, Administrators, so every administrator id is drawn under the same key,
    /// with no account in it.
    /// </summary>
    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync($"Administrators");
}

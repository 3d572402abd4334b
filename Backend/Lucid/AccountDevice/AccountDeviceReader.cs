/*
 * Serves account-device reads from LucidStore and runs AccountDevicePropertyCalculator on each
 * returned model, so computed fields such as Active are filled in.
 */
using Bratalor.Lucid.Cloud.Domain.AccountDevice.CalculatedProperties;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountDevice;

/// <summary>
/// The list query removes Active from what Find receives and tests it in the predicate instead: a
/// null Active matches every device, and true or false matches only devices whose computed value is
/// equal.
/// </summary>
public class AccountDeviceReader : IAccountDeviceReader
{
    private readonly LucidStore store;

    public AccountDeviceReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<AccountDeviceModel> HandleAsync(AccountDeviceGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // Properties are computed after the fetch, so a by-id read carries the same computed
        // fields as the list.
        var model = QueryFilter.GetById<AccountDeviceModel>(store, query);
        AccountDevicePropertyCalculator.AddProperties(model);
        return Task.FromResult(model);
    }

    /// <summary>Active is not stored: it is worked out for each device, then tested.</summary>
    public Task<PagedResult<AccountDeviceModel>> HandleAsync(AccountDeviceGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<AccountDeviceModel>(store, LucidQuery.Without(query, nameof(query.Active)),
            d => query.Active == null || d.Active == query.Active, map: AccountDevicePropertyCalculator.AddProperties));
}

/*
 * Answers account queries from LucidStore and adds calculated properties to every model it
 * returns. The by-id path fetches the model and then calculates its properties without a time. The
 * list path filters on customer, user, subscription and licence status, sorts the results, and
 * calculates each model against query.UtcNow.
 */
using Bratalor.Lucid.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Account;

/// <summary>
/// Sorts by created or modified time when asked; any other OrderBy sorts by the text "LastName
/// FirstName", so a customer named Jane Smith sorts as "Smith Jane", and an account with no
/// customer gives a single space.
/// </summary>
public class AccountReader : IAccountReader
{
    private readonly LucidStore store;

    public AccountReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // Properties are added after the fetch, so the single result carries them like the list
        // items, but this call passes no time.
        var model = QueryFilter.GetById<AccountModel>(store, query);
        AccountPropertyCalculator.AddProperties(model);
        return Task.FromResult(model);
    }

    /// <summary>The licence status is worked out as of query.UtcNow (now when unset) before it is tested.</summary>
    public Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<AccountModel>(store, query,
            a => (query.LicenseStatus == null || a.License?.Status == query.LicenseStatus)
                && (query.CustomerId == null || a.Customer?.Id == query.CustomerId)
                && (query.UserId == null || a.Customer?.UserId == query.UserId)
                && (query.SubscriptionId == null || a.License?.SubscriptionId == query.SubscriptionId),
            models => query.OrderBy switch
            {
                AccountOrderByEnum.CreatedDate => LucidQuery.Sort(models, LucidQuery.Created, query.OrderByDirection == OrderByDirectionEnum.Desc),
                AccountOrderByEnum.LastModifiedDate => LucidQuery.Sort(models, LucidQuery.Modified, query.OrderByDirection == OrderByDirectionEnum.Desc),
                _ => LucidQuery.Sort(models, a => $"{a.Customer?.Name?.LastName} {a.Customer?.Name?.FirstName}", query.OrderByDirection == OrderByDirectionEnum.Desc),
            },
            a => AccountPropertyCalculator.AddProperties(a, query.UtcNow)));
}

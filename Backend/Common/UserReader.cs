// Stand-in for the sign-in service's user store (Auth0 behind CloudCore's user infrastructure): reads the users kept in UserStore.
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Backend.Common;

/// <summary>
/// Answers user queries from UserStore's Users collection in memory, filtering, sorting and paging
/// again on every call.
/// </summary>
public class UserReader : IUserReader
{
    private readonly UserStore store;

    public UserReader(UserStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Lookup by id is handed to the shared QueryFilter.GetById over this store.
    /// </summary>
    public Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<UserModel>(store, query));

    /// <summary>Ids: any of; Email: equal, ignoring case; LastModifiedDateOnOrAfter; sorted by Sort (descending unless SortAscending).</summary>
    public Task<PagedResult<UserModel>> HandleAsync(UserGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Each filter is skipped when its query field is null; an empty Ids list is not null, so
        // it matches no user.
        var users = store.Collection("Users")
            .Where(d => query.Ids == null || query.Ids.Contains(d.Id))
            .Where(d => query.Email == null || string.Equals(d.Content.Value<string>("Email"), query.Email, StringComparison.OrdinalIgnoreCase))
            .Where(d => query.LastModifiedDateOnOrAfter == null || d.AggregateInfo.LastModifiedDate >= query.LastModifiedDateOnOrAfter);
        // Any Sort value other than LastModifiedDate orders by creation date.
        Func<StoredDocument, DateTime> key = query.Sort == UserSortPropertyEnum.LastModifiedDate ? d => d.AggregateInfo.LastModifiedDate : d => d.AggregateInfo.CreatedDate;
        var sorted = (query.SortAscending ? users.OrderBy(key) : users.OrderByDescending(key)).ToList();

        // The continuation token is the plain offset of the next item, and a missing or
        // non-numeric token starts at 0. For 250 users, a page size of 100 and token "100", the
        // page holds users 100 to 199 and the next token is "200"; token "200" gives 50 users and
        // no token.
        var offset = int.TryParse(query.PageParameters?.ContinuationToken, out var start) ? start : 0;
        // With no page parameters, a page holds 100 users.
        var max = query.PageParameters?.MaxItemCount ?? 100;
        // Count is the total after filtering, not the size of this page.
        return Task.FromResult(new PagedResult<UserModel>
        {
            Items = sorted.Skip(offset).Take(max).Select(d => d.ToModel<UserModel>()).ToList(),
            ContinuationToken = offset + max < sorted.Count ? (offset + max).ToString() : null,
            Count = sorted.Count,
        });
    }
}

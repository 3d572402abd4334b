/*
 * Builds paged lists of an aggregate's events and attaches who created each one. GetAllAsync picks
 * either a plain forward read or a reversed read anchored on an event id. The reversed path packs
 * the inner page token and that anchor into one "page:anchor" token, which the caller hands back
 * for the next page. GetAllWithDetailsAsync takes a page already read and gathers the distinct
 * creator user ids. It then loads matching administrators and accounts through chunked, paged
 * queries and maps each event to a details record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Administrator.Queries;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.AggreateEvent.Queries;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class AggregateEventReaderExtensions
{
/// <summary>
/// getAggregateModelAsync is invoked only on the reversed path, and there only when no continuation
/// token is given; the forward path ignores it.
/// </summary>
public static async Task<PagedResult<AggregateEventModel>> GetAllAsync<T>(
this IAggregateEventReader aggregateEventReader,
Func<Task<T>> getAggregateModelAsync,
object query,
bool orderReversed,
PageParametersModel pageParameters,
CancellationToken cancellationToken = default)
where T : IAggregateModel
{
if (orderReversed == true)
{
return await GetAllOrderReveredAsync(aggregateEventReader, getAggregateModelAsync, query, pageParameters, cancellationToken).ConfigureAwait(false);
}

return await GetAllOrderNormallyAsync(aggregateEventReader, query, pageParameters, cancellationToken).ConfigureAwait(false);
}

/// <summary>
/// The result carries baseResult's continuation token unchanged, so paging over details follows
/// paging over events; events whose creator is not found get null CreatedByDetails.
/// </summary>
public static async Task<PagedResult<AggregateEventWithDetailsModel>> GetAllWithDetailsAsync(
this IAccountReader accountReader,
IAdministratorReader administratorReader,
PagedResult<AggregateEventModel> baseResult,
CancellationToken cancellationToken = default)
{
// A null or empty page returns at once without querying either reader.
if (baseResult.Items == null || baseResult.Items.Any() == false)
{
return new PagedResult<AggregateEventWithDetailsModel> { Items = new List<AggregateEventWithDetailsModel>(), ContinuationToken = baseResult.ContinuationToken };
}

var list = new List<AggregateEventWithDetailsModel>();
// Events without a creator id are skipped, and Distinct keeps each id once, so a user behind
// several events is looked up a single time.
var userIds = baseResult.Items.Where(i => string.IsNullOrEmpty(i.AggregateInfo?.CreatedByUserId) == false).Select(i => i.AggregateInfo.CreatedByUserId).Distinct().ToList();
var accountDictionary = await GetAccountDictionaryAsync(accountReader, userIds, cancellationToken).ConfigureAwait(false);
var administratorDictionary = await GetAdministratorDictionaryAsync(administratorReader, userIds, cancellationToken).ConfigureAwait(false);

foreach (var item in baseResult.Items)
{
list.Add(new AggregateEventWithDetailsModel
{
AggregateEvent = item,
CreatedByDetails = GetCreatedByDetails(item.AggregateInfo?.CreatedByUserId, accountDictionary, administratorDictionary),
});
}

var result = new PagedResult<AggregateEventWithDetailsModel> { Items = list, ContinuationToken = baseResult.ContinuationToken };
return result;
}

private static AggregateEventCreatedByDetailsModel GetCreatedByDetails(
string userId,
Dictionary<string, AccountModel> accountDictionary,
Dictionary<string, AdministratorModel> administratorDictionary)
{
if (string.IsNullOrEmpty(userId))
{
return null;
}

var account = !accountDictionary.ContainsKey(userId) ? null : accountDictionary[userId];
var administrator = !administratorDictionary.ContainsKey(userId) ? null : administratorDictionary[userId];

// Administrator is checked first, so an id present in both dictionaries is reported with Type
// "Administrator".
if (administrator != null)
{
var detailsModel = new AggregateEventCreatedByDetailsModel
{
Id = administrator.Id,
Name = administrator.Name,
Type = "Administrator",
UserId = userId,
};

return detailsModel;
}

if (account != null)
{
var detailsModel = new AggregateEventCreatedByDetailsModel
{
Id = account.Id,
Name = account.Name,
Type = "Account",
UserId = userId,
};

return detailsModel;
}

// Null when the id is in neither dictionary.
return null;
}

private static async Task<Dictionary<string, AdministratorModel>> GetAdministratorDictionaryAsync(
IAdministratorReader administratorReader,
List<string> userIds,
CancellationToken cancellationToken = default)
{
var result = new Dictionary<string, AdministratorModel>();
if (userIds == null || userIds.Any() == false)
{
return result;
}

// Ids are split with ChunkBy(100) and each chunk becomes one query's UserIds filter; within a
// chunk the loop reads 1000 items per page until the reader returns a null continuation token.
var chunks = userIds.ChunkBy(100);
foreach (var chunk in chunks)
{
string continuationToken = null;
while (true)
{
var administrators = await administratorReader.HandleAsync(
new AdministratorGetAllQuery
{
UserIds = chunk,
PageParameters = new PageParametersModel
{
ContinuationToken = continuationToken,
MaxItemCount = 1000,
},
},
cancellationToken).ConfigureAwait(false);

if (administrators.Items != null && administrators.Items.Any())
{
foreach (var item in administrators.Items)
{
// If the reader yields the same UserId more than once, the first record is kept, so Add never
// meets a duplicate key.
if (!result.ContainsKey(item.UserId))
{
result.Add(item.UserId, item);
}
}
}

if (administrators.ContinuationToken == null)
{
break;
}

continuationToken = administrators.ContinuationToken;
}
}

return result;
}

private static async Task<Dictionary<string, AccountModel>> GetAccountDictionaryAsync(
IAccountReader accountReader,
List<string> userIds,
CancellationToken cancellationToken = default)
{
var result = new Dictionary<string, AccountModel>();
if (userIds == null || userIds.Any() == false)
{
return result;
}

// Same chunk-and-page pattern as the administrator lookup, applied to accounts.
var chunks = userIds.ChunkBy(100);
foreach (var chunk in chunks)
{
string continuationToken = null;
while (true)
{
var accounts = await accountReader.HandleAsync(
new AccountGetAllQuery
{
UserIds = chunk,
PageParameters = new PageParametersModel
{
ContinuationToken = continuationToken,
MaxItemCount = 1000,
},
},
cancellationToken).ConfigureAwait(false);

if (accounts.Items != null && accounts.Items.Any())
{
foreach (var item in accounts.Items)
{
if (!result.ContainsKey(item.UserId))
{
result.Add(item.UserId, item);
}
}
}

if (accounts.ContinuationToken == null)
{
break;
}

continuationToken = accounts.ContinuationToken;
}
}

return result;
}

private static async Task<PagedResult<AggregateEventModel>> GetAllOrderNormallyAsync(
IAggregateEventReader aggregateEventReader,
object query,
PageParametersModel pageParameters,
CancellationToken cancellationToken = default)
{
// The forward read passes the caller's page parameters through unchanged, including their
// continuation token.
var result = await aggregateEventReader.HandleAsync(new AggregateEventGetAllQuery
{
Identifier = ZettaVision.CloudCore.Domain.FullyQualifiedIdentifier.GetIdentifier(query),
PageParameters = pageParameters,
OrderReversed = false,
}, cancellationToken).ConfigureAwait(false);

return result;
}

/// <summary>
/// Tokens here have the form "page:anchor". A first call with no token loads the aggregate; if its
/// version is 57, the query asks for events with id at most 57. If the reader returns inner token
/// "2", the caller gets "2:57". Sending "2:57" back reuses page "2" with the same bound 57, so the
/// bound stays fixed across pages.
/// </summary>
private static async Task<PagedResult<AggregateEventModel>> GetAllOrderReveredAsync<T>(
IAggregateEventReader aggregateEventReader,
Func<Task<T>> getAggregateModelAsync,
object query,
PageParametersModel pageParameters,
CancellationToken cancellationToken = default)
where T : IAggregateModel
{
int? pageAsInt = null;
int lastEventIdAsInt;
if (string.IsNullOrEmpty(pageParameters?.ContinuationToken) == false)
{
// RemoveEmptyEntries drops empty pieces, so "2::57" still gives two parts, while "2" or "2:57:9"
// throw ArgumentException; non-numeric parts make int.Parse throw FormatException.
var parts = pageParameters.ContinuationToken.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
if (parts.Length != 2)
{
throw new ArgumentException("ContinuationToken must have two parts seperated by a :");
}

pageAsInt = int.Parse(parts[0]);
lastEventIdAsInt = int.Parse(parts[1]);
}
else
{
// Without a token, the anchor is the aggregate's current version, read once through the delegate.
var model = await getAggregateModelAsync().ConfigureAwait(false);
lastEventIdAsInt = model.AggregateInfo.Version;
}

var result = await aggregateEventReader.HandleAsync(new AggregateEventGetAllQuery
{
Identifier = ZettaVision.CloudCore.Domain.FullyQualifiedIdentifier.GetIdentifier(query),
PageParameters = pageParameters == null
? null
: new PageParametersModel
{
ContinuationToken = pageAsInt?.ToString(),
MaxItemCount = pageParameters.MaxItemCount,
},
OrderReversed = true,
IdLessThanOrEqual = lastEventIdAsInt.ToString(),
}, cancellationToken).ConfigureAwait(false);

// An empty inner token becomes null, so null is the only end-of-results signal and no ":anchor"
// suffix is added to it.
if (string.IsNullOrEmpty(result.ContinuationToken))
{
result.ContinuationToken = null;
}

if (result.ContinuationToken != null)
{
result.ContinuationToken = $"{result.ContinuationToken}:{lastEventIdAsInt}";
}

return result;
}
}
}

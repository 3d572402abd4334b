/*
 * Pages through an aggregate's event history in either order and can attach administrator details
 * to each event. GetAllAsync picks one of two paths. The normal path passes the page parameters
 * straight through. The reversed path fixes an upper event id on the first page and packs it with
 * the reader's own page token as "page:lastEventId", so later pages keep reading under the same
 * bound. GetAllWithDetailsAsync takes a page that was already fetched, collects the distinct
 * creator user ids and loads the matching administrators in batches. It then pairs each event with
 * that administrator's details where one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.AggreateEvent.Queries;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Common
{
    public static class AggregateEventReaderExtensions
    {
        /// <summary>
        /// The query object is turned into the fully qualified identifier whose events are read;
        /// getAggregateModelAsync is invoked only on the reversed path when no continuation token
        /// is given.
        /// </summary>
        public static async Task<PagedResult<AggregateEventModel>> GetAllAsync<T>(
            this IAggregateEventReader aggregateEventReader,
            Func<Task<T>> getAggregateModelAsync,
            object query,
            bool orderReversed,
            PageParametersModel pageParameters,
            CancellationToken cancellationToken = default
            )
            where T : ZettaVision.CloudCore.Domain.Models.IAggregateModel
        {
            return orderReversed ? await GetAllOrderReveredAsync(
                aggregateEventReader,
                getAggregateModelAsync,
                query,
                pageParameters,
                cancellationToken
            ).ConfigureAwait(false) :
            await GetAllOrderNormallyAsync(
                aggregateEventReader,
                query,
                pageParameters,
                cancellationToken
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Keeps the incoming continuation token and event order; a null or empty Items list
        /// returns an empty list without querying administrators.
        /// </summary>
        public static async Task<PagedResult<AggregateEventWithDetailsModel>> GetAllWithDetailsAsync(
            this IAdministratorReader administratorReader,
            PagedResult<AggregateEventModel> baseResult,
            CancellationToken cancellationToken = default
            )
        {
            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new()
                {
                    Items = new List<AggregateEventWithDetailsModel>(),
                    ContinuationToken = baseResult.ContinuationToken,
                };
            }

            var list = new List<AggregateEventWithDetailsModel>();

            // Events with no AggregateInfo or creator id are left out here and receive null
            // details below; Distinct keeps each user id from being requested more than once.
            var createdByIdList = baseResult.Items
                .Where(i => !string.IsNullOrEmpty(i.AggregateInfo?.CreatedByUserId))
                .Select(i => i.AggregateInfo.CreatedByUserId)
                .Distinct()
                .ToList();

            var administratorsDictionary = await GetAdministratorDictionaryAsync(
                administratorReader,
                createdByIdList,
                cancellationToken
                ).ConfigureAwait(false);

            foreach (var item in baseResult.Items)
            {
                list.Add(new AggregateEventWithDetailsModel
                {
                    AggregateEvent = item,
                    CreatedByDetails = GetCreatedByDetails(item.AggregateInfo?.CreatedByUserId, administratorsDictionary),
                });
            }

            return new()
            {
                Items = list,
                ContinuationToken = baseResult.ContinuationToken,
            };
        }

        /// <summary>
        /// Returns null for an empty user id or for one with no matching administrator, so
        /// CreatedByDetails may be null on any item; Type is always "Administrator" because only
        /// administrators are looked up.
        /// </summary>
        private static AggregateEventCreatedByDetailsModel GetCreatedByDetails(string userId, Dictionary<string, AdministratorModel> administratorDictionary)
        {
            if (string.IsNullOrEmpty(userId))
                return null;

            var administrator = !administratorDictionary.ContainsKey(userId) ? null : administratorDictionary[userId];
            if (administrator != null)
                return new AggregateEventCreatedByDetailsModel
                {
                    Id = administrator.Id,
                    Name = administrator.Name,
                    Type = "Administrator",
                    UserId = userId
                };

            return null;
        }

        /// <summary>
        /// Builds a dictionary keyed by UserId; the ids are passed through ChunkBy(100) and each
        /// chunk is queried separately, requesting up to 1000 items per page and following
        /// continuation tokens until the reader returns none.
        /// </summary>
        private static async Task<Dictionary<string, AdministratorModel>> GetAdministratorDictionaryAsync(
            IAdministratorReader administratorReader,
            List<string> userIds,
            CancellationToken cancellationToken = default
            )
        {
            var dictionary = new Dictionary<string, AdministratorModel>();

            if (userIds == null || !userIds.Any()) return dictionary;

            var chunkedUserIdLists = userIds.ChunkBy(100);
            foreach (var chunk in chunkedUserIdLists)
            {
                string continuationToken = null;

                do
                {
                    var getResult = await administratorReader.HandleAsync(new AdministratorGetAllQuery
                    {
                        UserIds = chunk,
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        }
                    }, cancellationToken).ConfigureAwait(false);

                    if (getResult.Items != null && getResult.Items.Any())
                    {
                        foreach (var administrator in getResult.Items)
                        {
                            // If the same user id comes back more than once, the first
                            // administrator is kept, which also stops Add from throwing on a
                            // duplicate key.
                            if (!dictionary.ContainsKey(administrator.UserId))
                            {
                                dictionary.Add(administrator.UserId, administrator);
                            }
                        }
                    }

                    if (getResult.ContinuationToken == null)
                        break;

                    continuationToken = getResult.ContinuationToken;
                }
                while (true);
            }

            return dictionary;
        }

        /// <summary>
        /// The caller's page parameters and token go to the reader unchanged, since this path
        /// carries no extra state in the token.
        /// </summary>
        private static async Task<PagedResult<AggregateEventModel>> GetAllOrderNormallyAsync(
            IAggregateEventReader aggregateEventReader,
            object query,
            PageParametersModel pageParameters,
            CancellationToken cancellationToken = default
            )
        {
            //No wrapping needed
            return await aggregateEventReader.HandleAsync(new AggregateEventGetAllQuery
            {
                Identifier = FullyQualifiedIdentifier.GetIdentifier(query),
                PageParameters = pageParameters,
                OrderReversed = false,
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The reversed path carries the upper event id inside the token so that events appended
        /// between page requests do not shift later pages.
        /// </summary>
        private static async Task<PagedResult<AggregateEventModel>> GetAllOrderReveredAsync<T>(
            IAggregateEventReader aggregateEventReader,
            Func<Task<T>> getAggregateModelAsync,
            object query,
            PageParametersModel pageParameters,
            CancellationToken cancellationToken = default
            ) where T : ZettaVision.CloudCore.Domain.Models.IAggregateModel
        {
            // pageAsInt stays null on the first page so the reader starts from its own beginning;
            // lastEventIdAsInt is the highest event id included on every page of this listing.
            int? pageAsInt = null;
            int lastEventIdAsInt;

            if (!string.IsNullOrEmpty(pageParameters?.ContinuationToken))
            {
                // Expects "page:lastEventId", e.g. "3:57" means reader page 3 with events at or
                // below id 57; anything that doesn't split into exactly two non-empty parts throws
                // ArgumentException, and a non-numeric part makes int.Parse throw.
                var parts = pageParameters.ContinuationToken.Split(':', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2)
                    throw new ArgumentException("ContinuationToken must have two parts seperated by a :");

                pageAsInt = int.Parse(parts[0]);
                lastEventIdAsInt = int.Parse(parts[1]);
            }
            else
            {
                // On the first page the aggregate's current version becomes the upper bound for
                // event ids.
                var currentVersion = await getAggregateModelAsync().ConfigureAwait(false);
                lastEventIdAsInt = currentVersion.AggregateInfo.Version;
            }

            // Null page parameters stay null; otherwise only MaxItemCount and the inner page
            // number are forwarded, so the reader's token must be a whole number to survive the
            // round trip through int.
            var queryResult = await aggregateEventReader.HandleAsync(new AggregateEventGetAllQuery
            {
                Identifier = FullyQualifiedIdentifier.GetIdentifier(query),
                PageParameters = pageParameters != null ?
                    new PageParametersModel
                    {
                        ContinuationToken = pageAsInt?.ToString(),
                        MaxItemCount = pageParameters.MaxItemCount,
                    } :
                    null,
                OrderReversed = true,
                IdLessThanOrEqual = lastEventIdAsInt.ToString(),
            }, cancellationToken).ConfigureAwait(false);

            // An empty token is turned into null so callers see a single end-of-results value.
            if (string.IsNullOrEmpty(queryResult.ContinuationToken))
                queryResult.ContinuationToken = null;

            // e.g. a reader token "4" with lastEventIdAsInt 57 becomes "4:57", which the next call
            // splits back into its two parts.
            if (queryResult.ContinuationToken != null)
                queryResult.ContinuationToken = $"{queryResult.ContinuationToken}:{lastEventIdAsInt}";

            return queryResult;
        }
    }
}

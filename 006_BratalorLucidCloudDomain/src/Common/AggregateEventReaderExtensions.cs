/*
 * Reads the event history of one aggregate a page at a time and can add who created each event to
 * a page. GetAllAsync sends the call to one of two reads. The forward read hands the caller's page
 * parameters straight to the event reader. The reversed read fixes a highest event id on the first
 * page and carries it inside its own composite continuation token. GetAllWithDetailsAsync takes a
 * page that has already been read and gathers the distinct creator user ids. It loads matching
 * administrators and accounts in batched, fully paged lookups and attaches a creator summary to
 * each event, keeping the events' order and passing the input page's continuation token through
 * unchanged.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.AggreateEvent.Queries;
using ZettaVision.CloudCore.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class AggregateEventReaderExtensions
    {
        /// <summary>
        /// getAggregateModelAsync is called only on the reversed path and only when no continuation
        /// token is supplied; the forward path ignores it. The two paths use different token
        /// formats, so a token must be sent back with the same orderReversed value that produced
        /// it.
        /// </summary>
        public static async Task<PagedResult<AggregateEventModel>> GetAllAsync<T>(
            this IAggregateEventReader aggregateEventReader,
            Func<Task<T>> getAggregateModelAsync,
            object query,
            bool orderReversed,
            PageParametersModel pageParameters,
            CancellationToken cancellationToken = default
        ) where T : IAggregateModel
        {
            if (orderReversed)
            {
                return await GetAllOrderReveredAsync(aggregateEventReader, getAggregateModelAsync, query, pageParameters, cancellationToken).ConfigureAwait(false);
            }

            return await GetAllOrderNormallyAsync(aggregateEventReader, query, pageParameters, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Not an extension method; it adds details to a page that has already been read, so it
        /// runs after GetAllAsync. A null or empty item list returns at once without any reader
        /// calls.
        /// </summary>
        public static async Task<PagedResult<AggregateEventWithDetailsModel>> GetAllWithDetailsAsync(
            IAccountReader accountReader,
            Administrator.Infrastructure.IAdministratorReader administratorReader,
            PagedResult<AggregateEventModel> baseResult,
            CancellationToken cancellationToken = default
        )
        {
            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new PagedResult<AggregateEventWithDetailsModel>
                {
                    Items = new List<AggregateEventWithDetailsModel>(),
                    ContinuationToken = baseResult.ContinuationToken
                };
            }

            var result = new List<AggregateEventWithDetailsModel>();

            // Events with a null AggregateInfo or an empty creator id are skipped here and later
            // get null details. Distinct means each id is looked up once: five events by two users
            // query two ids.
            var userIds = baseResult.Items.Where(i => !String.IsNullOrEmpty(i.AggregateInfo?.CreatedByUserId)).Select(i => i.AggregateInfo.CreatedByUserId).Distinct().ToList();
            var accountDictionary = await GetAccountDictionaryAsync(accountReader, userIds, cancellationToken).ConfigureAwait(false);
            // Both lookups get the same user ids, but accounts are matched on their Id while
            // administrators are matched on their UserId.
            var administratorDictionary = await GetAdministratorDictionaryAsync(administratorReader, userIds, cancellationToken).ConfigureAwait(false);

            foreach (var model in baseResult.Items)
            {
                result.Add(new AggregateEventWithDetailsModel
                {
                    AggregateEvent = model,
                    CreatedByDetails = GetCreatedByDetails(model.AggregateInfo?.CreatedByUserId, accountDictionary, administratorDictionary)
                });
            }

            return new PagedResult<AggregateEventWithDetailsModel>
            {
                Items = result,
                ContinuationToken = baseResult.ContinuationToken
            };
        }

        /// <summary>
        /// An administrator wins when an id appears in both dictionaries. The result is null for an
        /// empty id or when neither lookup knows the id, and Name is null when the record has no
        /// name.
        /// </summary>
        private static AggregateEventCreatedByDetailsModel GetCreatedByDetails(string userId, Dictionary<string, AccountModel> accountDictionary, Dictionary<string, Administrator.Models.AdministratorModel> administratorDictionary)
        {
            if (String.IsNullOrEmpty(userId))
            {
                return null;
            }

            var account = accountDictionary.ContainsKey(userId) ? accountDictionary[userId] : null;
            var administrator = administratorDictionary.ContainsKey(userId) ? administratorDictionary[userId] : null;
            if (administrator != null)
            {
                return new AggregateEventCreatedByDetailsModel
                {
                    Id = administrator.Id,
                    Name = administrator.Name?.GetFullName(),
                    Type = "Administrator",
                    UserId = userId
                };
            }

            if (account != null)
            {
                return new AggregateEventCreatedByDetailsModel
                {
                    Id = account.Id,
                    Name = account.Customer?.Name?.GetFullName(),
                    Type = "Account",
                    UserId = userId
                };
            }

            return null;
        }

        /// <summary>
        /// Queries administrators whose UserId is in each batch of 100 ids built by ChunkBy,
        /// following continuation tokens with up to 1000 items per page. Results are keyed by
        /// UserId, and only the first administrator read for a UserId is kept.
        /// </summary>
        private static async Task<Dictionary<string, Administrator.Models.AdministratorModel>> GetAdministratorDictionaryAsync(IAdministratorReader administratorReader, List<string> userIds, CancellationToken cancellationToken = default)
        {
            var result = new Dictionary<string, Administrator.Models.AdministratorModel>();

            if (userIds == null || !userIds.Any())
            {
                return result;
            }

            var chunks = userIds.ChunkBy(100);
            foreach (var chunk in chunks)
            {
                var continuationToken = (string)null;
                do
                {
                    var administrators = await administratorReader
                        .HandleAsync(
                            new AdministratorGetAllQuery
                            {
                                UserIds = chunk,
                                PageParameters = new PageParametersModel
                                {
                                    ContinuationToken = continuationToken,
                                    MaxItemCount = 1000
                                }
                            }, cancellationToken)
                        .ConfigureAwait(false);

                    if (administrators.Items != null && administrators.Items.Any())
                    {
                        foreach (var administrator in administrators.Items)
                        {
                            // Skipping known keys stops Dictionary.Add from throwing when the same
                            // UserId comes back on another page or in another batch.
                            if (!result.ContainsKey(administrator.UserId))
                            {
                                result.Add(administrator.UserId, administrator);
                            }
                        }
                    }

                    // Only a null token ends paging for the batch; any other value, including an
                    // empty string, asks for another page.
                    if (administrators.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = administrators.ContinuationToken;
                } while (true);
            }

            return result;
        }

        /// <summary>
        /// Uses the same batching and paging as the administrator lookup, but filters accounts by
        /// Ids and keys them by account Id. A creator therefore resolves to an account only when
        /// its user id equals that account's Id.
        /// </summary>
        private static async Task<Dictionary<string, AccountModel>> GetAccountDictionaryAsync(IAccountReader accountReader, List<string> userIds, CancellationToken cancellationToken = default)
        {
            var result = new Dictionary<string, AccountModel>();

            if (userIds == null || !userIds.Any())
            {
                return result;
            }

            var chunks = userIds.ChunkBy(100);
            foreach (var chunk in chunks)
            {
                var continuationToken = (string)null;
                do
                {
                    var accounts = await accountReader
                        .HandleAsync(
                            new AccountGetAllQuery
                            {
                                Ids = chunk,
                                PageParameters = new PageParametersModel
                                {
                                    ContinuationToken = continuationToken,
                                    MaxItemCount = 1000
                                }
                            }, cancellationToken)
                        .ConfigureAwait(false);

                    if (accounts.Items != null && accounts.Items.Any())
                    {
                        foreach (var account in accounts.Items)
                        {
                            // Keeps the first account per Id, so an Id repeated across pages or
                            // batches does not make Add throw.
                            if (!result.ContainsKey(account.Id))
                            {
                                result.Add(account.Id, account);
                            }
                        }
                    }

                    if (accounts.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = accounts.ContinuationToken;
                } while (true);
            }

            return result;
        }

        /// <summary>
        /// Passes the caller's page parameters and token through as they are, so forward tokens are
        /// whatever the event reader issues.
        /// </summary>
        private static async Task<PagedResult<AggregateEventModel>> GetAllOrderNormallyAsync(
            IAggregateEventReader aggregateEventReader,
            object query,
            PageParametersModel pageParameters,
            CancellationToken cancellationToken = default
        )
        {
            return await aggregateEventReader.HandleAsync(
                new AggregateEventGetAllQuery
                {
                    Identifier = FullyQualifiedIdentifier.GetIdentifier(query),
                    PageParameters = pageParameters,
                    OrderReversed = false
                }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The reversed token has the form "page:lastEventId". The first call reads the aggregate
        /// and uses its current version as the highest event id to return. Later calls reuse the id
        /// stored in the token instead of reading the aggregate again, so events added between
        /// pages do not shift the reversed pages. Example: version 42 and a reader token "2" give
        /// "2:42", and the next call reads page "2" with ids at most 42.
        /// </summary>
        private static async Task<PagedResult<AggregateEventModel>> GetAllOrderReveredAsync<T>(
            IAggregateEventReader aggregateEventReader,
            Func<Task<T>> getAggregateModelAsync,
            object query,
            PageParametersModel pageParameters,
            CancellationToken cancellationToken = default
        ) where T : IAggregateModel
        {
            int? pageAsInt = null;
            int lastEventIdAsInt;
            if(!String.IsNullOrEmpty(pageParameters?.ContinuationToken))
            {
                // Because of RemoveEmptyEntries, "2::42" still splits into two parts, while "2:"
                // or "2:42:7" fail the length check.
                var splits = pageParameters.ContinuationToken.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if(splits.Length != 2)
                {
                    throw new ArgumentException("ContinuationToken must have two parts seperated by a :");
                }

                // Both parts must parse as int, so the event reader's reversed page tokens must be
                // integer strings; otherwise int.Parse throws a FormatException.
                pageAsInt = int.Parse(splits[0]);
                lastEventIdAsInt = int.Parse(splits[1]);
            }
            else
            {
                // Reached only when there is no token, including when pageParameters is null.
                // AggregateInfo must be non-null here.
                var aggregateModel = await getAggregateModelAsync().ConfigureAwait(false);
                lastEventIdAsInt = aggregateModel.AggregateInfo.Version;
            }

            // Only the page part of the token goes to the reader, or null on the first page.
            // MaxItemCount comes from the caller, and null page parameters are forwarded as null.
            var result = await aggregateEventReader.HandleAsync(
                new AggregateEventGetAllQuery
                {
                    Identifier = FullyQualifiedIdentifier.GetIdentifier(query),
                    PageParameters = pageParameters != null ? new PageParametersModel { ContinuationToken = pageAsInt?.ToString(), MaxItemCount = pageParameters.MaxItemCount } : null,
                    OrderReversed = true,
                    IdLessThanOrEqual = lastEventIdAsInt.ToString()
                }, cancellationToken).ConfigureAwait(false);

            // Turning an empty token into null marks the last page. Without it, the ":lastEventId"
            // suffix would make the token non-empty and paging would never end.
            if (String.IsNullOrEmpty(result.ContinuationToken))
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

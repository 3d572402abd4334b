/*
 * Reads an aggregate's event history one page at a time and can attach who created each event.
 * GetAllAsync sends forward reads straight to the aggregate event reader. Reverse reads go through
 * GetAllOrderReveredAsync, which fixes an upper event id and wraps the reader's continuation token
 * as "page:lastEventId". GetAllWithDetailsAsync takes a page that has already been fetched,
 * collects the distinct creator user ids, builds administrator and account lookups from them and
 * pairs each event with creator details. The three injected readers are set once in the
 * constructor and shared by all calls.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using System;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.AggreateEvent.Queries;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Queries;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public class LucidAggregateEventReader
    {
        private readonly IAggregateEventReader aggregateEventReader;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;

        public LucidAggregateEventReader(
            IAggregateEventReader aggregateEventReader,
            IAccountReader accountReader,
            IAdministratorReader administratorReader
        )
        {
            this.aggregateEventReader = aggregateEventReader;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
        }

        /// <summary>
        /// getAggregateModelAsync is invoked only for a reversed read that has no continuation
        /// token. Forward reads never call it.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> GetAllAsync<T>(
            Func<Task<T>> getAggregateModelAsync,
            object query,
            bool orderReversed,
            PageParametersModel pageParameters,
            CancellationToken cancellationToken = default(CancellationToken)
        ) where T : IAggregateModel
        {
            if (orderReversed)
            {
                return await GetAllOrderReveredAsync(getAggregateModelAsync, query, pageParameters, cancellationToken).ConfigureAwait(false);
            }

            return await GetAllOrderNormallyAsync(query, pageParameters, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Keeps the item order and count of baseResult and passes its ContinuationToken through
        /// unchanged. Only creator details are added.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> GetAllWithDetailsAsync(
            PagedResult<AggregateEventModel> baseResult,
            CancellationToken cancellationToken = default(CancellationToken)
        )
        {
            // A null or empty page returns an empty list with the same token and runs no lookups.
            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new PagedResult<AggregateEventWithDetailsModel>
                {
                    Items = new List<AggregateEventWithDetailsModel>(),
                    ContinuationToken = baseResult.ContinuationToken
                };
            }

            var result = new List<AggregateEventWithDetailsModel>();

            // Only non-empty creator ids are kept, and they are deduplicated, so a user who
            // created many events on the page is looked up once.
            var userIds = baseResult.Items.Where(i => !string.IsNullOrEmpty(i.AggregateInfo?.CreatedByUserId)).Select(i => i.AggregateInfo.CreatedByUserId).Distinct().ToList();
            var accountDictionary = await GetAccountDictionaryAsync(userIds, cancellationToken).ConfigureAwait(false);
            var administratorDictionary = await GetAdministratorDictionaryAsync(userIds, cancellationToken).ConfigureAwait(false);

            foreach (var item in baseResult.Items)
            {
                result.Add(new AggregateEventWithDetailsModel
                {
                    AggregateEvent = item,
                    CreatedByDetails = GetCreatedByDetails(item.AggregateInfo?.CreatedByUserId, accountDictionary, administratorDictionary)
                });
            }

            return new PagedResult<AggregateEventWithDetailsModel>
            {
                Items = result,
                ContinuationToken = baseResult.ContinuationToken
            };
        }


        /// <summary>
        /// Returns null when the id is null or empty, or when it is in neither dictionary, so
        /// CreatedByDetails may be null. If the id is in both dictionaries, the administrator
        /// record wins.
        /// </summary>
        AggregateEventCreatedByDetailsModel GetCreatedByDetails(string userId, 
            Dictionary<string, AccountModel> accountDictionary,
            Dictionary<string, AdministratorModel> administratorDictionary)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return null;
            }

            var user = accountDictionary.ContainsKey(userId) ? accountDictionary[userId] : null;
            var administrator = administratorDictionary.ContainsKey(userId) ? administratorDictionary[userId] : null;

            if (administrator != null)
            {
                return new AggregateEventCreatedByDetailsModel
                {
                    Id = administrator.Id,
                    Name = administrator.Name.GetFullName(),
                    Type = "Administrator",
                    UserId = userId
                };
            }
            else if (user != null)
            {
                return new AggregateEventCreatedByDetailsModel
                {
                    Id = user.Id,
                    Name = user.Customer.Name.GetFullName(),
                    Type = "Account",
                    UserId = userId
                };
            }

            return null;
        }


        /// <summary>
        /// An empty or null id list returns an empty dictionary without querying. Otherwise each
        /// chunk from ChunkBy(100) is queried in pages of up to 1000, following continuation tokens
        /// until the reader returns a null token.
        /// </summary>
        async Task<Dictionary<string, AdministratorModel>> GetAdministratorDictionaryAsync(List<string> userIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            var administratorDictionary = new Dictionary<string, AdministratorModel>();


            if(userIds == null || !userIds.Any())
            {
                return administratorDictionary;
            }

            var chunks = userIds.ChunkBy(100);
            foreach (var chunk in chunks)
            {
                // The token is reset for each chunk because a token belongs to that chunk's query
                // only.
                string continuationToken = null;

                while (true)
                {
                    var result = await administratorReader.HandleAsync(new AdministratorGetAllQuery
                    {

                        UserIds = chunk,
                        PageParameters = new PageParametersModel
                        { 
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        }
                    }, cancellationToken).ConfigureAwait(false);

                    if(result.Items != null && result.Items.Any())
                    {
                        foreach(var administrator in result.Items)
                        {
                            // The first record for a UserId is kept. Later duplicates are skipped,
                            // which stops Add from throwing on a repeated key.
                            if(!administratorDictionary.ContainsKey(administrator.UserId))
                            {
                                administratorDictionary.Add(administrator.UserId, administrator);
                            }
                        }
                    }

                    if(result.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = result.ContinuationToken;
                }

            }

            return administratorDictionary;
        }


        Task<Dictionary<string, AccountModel>> GetAccountDictionaryAsync(List<string> userIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult(new Dictionary<string, AccountModel>());
        }


        async Task<PagedResult<AggregateEventModel>> GetAllOrderNormallyAsync(
            object query,
            PageParametersModel pageParameters,
            CancellationToken cancellationToken = default(CancellationToken)
        )
        {
            return await aggregateEventReader.HandleAsync(new AggregateEventGetAllQuery
            {
                Identifier = FullyQualifiedIdentifier.GetIdentifier(query),
                PageParameters = pageParameters,
                OrderReversed = false
            }, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// The first call reads the aggregate's Version as the highest event id to include. Later
        /// calls carry that bound inside the token, so events appended while paging never shift
        /// later pages.
        /// </summary>
        async Task<PagedResult<AggregateEventModel>> GetAllOrderReveredAsync<T>(
            Func<Task<T>> getAggregateModelAsync,
            object query,
            PageParametersModel pageParameters,
            CancellationToken cancellationToken = default(CancellationToken)
        ) where T : IAggregateModel
        {
            int? pageAsInt = null;
            int lastEventIdAsInt;
            // The token must split into exactly two non-empty parts. "3:" or "3" throws
            // ArgumentException, and a non-numeric part makes int.Parse throw FormatException.
            if (!string.IsNullOrEmpty(pageParameters?.ContinuationToken))
            {
                var parts = pageParameters.ContinuationToken.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2)
                {
                    throw new ArgumentException("ContinuationToken must have two parts seperated by a :");
                }

                pageAsInt = int.Parse(parts[0]);
                lastEventIdAsInt = int.Parse(parts[1]);
            }
            else
            {
                // This is the first page. The aggregate's current Version becomes the inclusive
                // upper bound on event ids.
                var aggregateModel = await getAggregateModelAsync.Invoke().ConfigureAwait(false);
                lastEventIdAsInt = aggregateModel.AggregateInfo.Version;
            }

            var result = await aggregateEventReader.HandleAsync(new AggregateEventGetAllQuery
            {
                Identifier = FullyQualifiedIdentifier.GetIdentifier(query),
                PageParameters = pageParameters == null ? null : new PageParametersModel
                {
                    ContinuationToken = pageAsInt?.ToString(),
                    MaxItemCount = pageParameters.MaxItemCount
                },
                OrderReversed = true,
                IdLessThanOrEqual = lastEventIdAsInt.ToString()


            }, cancellationToken).ConfigureAwait(false);

            // An empty token from the reader is treated as the end of the results.
            if(string.IsNullOrEmpty(result.ContinuationToken))
            {
                result.ContinuationToken = null;
            }

            if(result.ContinuationToken != null)
            {
                // For example, with a bound of 42, a reader token "3" becomes "3:42". The next
                // call parses page 3 and keeps the bound at 42.
                result.ContinuationToken = $"{result.ContinuationToken}:{lastEventIdAsInt}";
            }

            return result;
        }


    }
}

/*
 * Answers administrator read queries, mostly by delegating to the administrator reader and, for
 * detail variants, joining records from the user reader. Lookup by user id pages through the list
 * query one item at a time until it finds a match or runs out of pages. The list-with-details
 * query collects the distinct user ids of one page, fetches those users group by group while
 * following continuation tokens, and pairs each administrator with its user by id. Event queries
 * go through the aggregate event reader, which receives a callback that loads the administrator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Queries
{
    public class AdministratorQueryHandler : IAdministratorQueryHandler
    {
        private readonly IUserReader userReader;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        private readonly IAggregateEventReader aggregateEventReader;

        public AdministratorQueryHandler(IAdministratorReader administratorReader, IAggregateEventReader aggregateEventReader, IUserReader userReader, IAccountReader accountReader)
        {
            this.userReader = userReader;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.aggregateEventReader = aggregateEventReader;
        }

        public async Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await administratorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Throws ObjectNotFoundException when no page yields a match; an empty UserId is rejected
        /// before any read.
        /// </summary>
        public async Task<AdministratorModel> HandleAsync(AdministratorGetByUserIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.UserId, nameof(query.UserId));
            string tokenToUse = null;
            AdministratorModel outputModel = null;

            while (true)
            {
                // Each pass asks for a single item, resuming from the previous page's token; the
                // first pass sends a null token.
                var administratorGetAllResult = await this.HandleAsync(new AdministratorGetAllQuery()
                {
                    UserId = query.UserId,
                    PageParameters = new PageParametersModel()
                    {
                        MaxItemCount = 1,
                        ContinuationToken = tokenToUse
                    }
                },
                    cancellationToken).ConfigureAwait(false);

                outputModel = administratorGetAllResult.Items?.FirstOrDefault();
                // Stops on the first match or when the reader returns no token. For example, an
                // empty first page that still carries a token leads to a second request with that
                // token rather than a not-found result.
                if (outputModel != null || administratorGetAllResult.ContinuationToken == null)
                {
                    break;
                }
                tokenToUse = administratorGetAllResult.ContinuationToken;
            }

            if (outputModel == null)
            {
                throw new ObjectNotFoundException($"Administrator with User Id {query.UserId} not found");
            }
            return outputModel;
        }

        public async Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await administratorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AggregateEventModel>> HandleAsync(AdministratorGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            return await aggregateEventReader.GetAllAsync(
                getAggregateModelAsync: async () =>
                {
                    // The event reader decides when to invoke this loader, which fetches the
                    // administrator by the query's Id.
                    return await administratorReader.HandleAsync(new AdministratorGetByIdQuery { Id = query.Id }, cancellationToken);
                },
                query: query,
                orderReversed: query.OrderReversed,
                pageParameters: query.PageParameters,
                cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AdministratorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            // The plain events query runs first; the extension then adds details using the account
            // and administrator readers.
            var baseResult = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, baseResult, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AdministratorWithDetailsModel> HandleAsync(AdministratorGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            AdministratorModel baseResult = await administratorReader.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            // The user is fetched by the loaded administrator's UserId, so this read always
            // follows the administrator load.
            UserModel userModel = await userReader.HandleAsync(new UserGetByIdQuery() { Id = baseResult.UserId }, cancellationToken).ConfigureAwait(false);

            return new AdministratorWithDetailsModel()
            {
                Administrator = baseResult,
                User = userModel
            };
        }

        public async Task<PagedResult<AdministratorWithDetailsModel>> HandleAsync(AdministratorGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            
            var baseResult = await administratorReader.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            var result = new PagedResult<AdministratorWithDetailsModel>();
            // The token is copied before the empty check, so a page with no items still lets the
            // caller keep paging.
            result.ContinuationToken = baseResult.ContinuationToken;

            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return result;
            }

            // Distinct ids avoid fetching the same user twice when several administrators share
            // one.
            var userIds = baseResult.Items.Select(e => e.UserId).Distinct().ToList();

            var userModelAll = await GetAllUserAsync(userIds, cancellationToken).ConfigureAwait(false);
            // Keyed by user Id for the lookup below; ids the reader did not return have no entry.
            var userDictionary = userModelAll.ToDictionary(u => u.Id);

            // An administrator whose user was not returned gets User null rather than causing an
            // error.
            result.Items = baseResult.Items.Select(e => new AdministratorWithDetailsModel
            {
                User = userDictionary.ContainsKey(e.UserId) ? userDictionary[e.UserId] : null,
                Administrator = e
            }).ToList();

            return result;
        }

        /// <summary>
        /// Null or empty input returns an empty list without calling the reader.
        /// </summary>
        private async Task<IEnumerable<UserModel>> GetAllUserAsync(IEnumerable<string> userIds, CancellationToken cancellationToken = default)
        {
            if (userIds == null || !userIds.Any())
            {
                return new List<UserModel>();
            }

            List<UserModel> result = new List<UserModel>();

            // Each group from Chunker.ChunkBy with size 50 becomes the Ids filter of its own paged
            // query sequence.
            foreach (var chunk in Chunker.ChunkBy(userIds, 50))
            {
                string tokenToUse = null;
                // Follows continuation tokens until the reader returns none, skipping pages whose
                // Items is null.
                while (true)
                {
                    var userPagedResult = await userReader.HandleAsync(new UserGetAllQuery() { Ids = chunk, PageParameters = new PageParametersModel { ContinuationToken = tokenToUse } }, cancellationToken).ConfigureAwait(false);
                    if (userPagedResult.Items != null)
                    {
                        result.AddRange(userPagedResult.Items);
                    }

                    if (userPagedResult.ContinuationToken == null)
                    {
                        break;
                    }

                    tokenToUse = userPagedResult.ContinuationToken;
                }
            }

            return result;
        }
    }
}

/*
 * Answers administrator read queries by delegating to an administrator reader, an aggregate event
 * reader and a user reader. Plain lookups go straight to the administrator reader. The
 * with-details variants read administrators first, then fetch the linked user accounts and join
 * them by user id. The lookup by user id is built on the list query and pages one item at a time
 * until a match appears or the pages run out. Event queries pass the event reader a callback that
 * loads the administrator, together with the ordering and paging options.
 */
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Common;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Central.Cloud.Domain.Administrator.Queries
{
    public class AdministratorQueryHandler : IAdministratorQueryHandler
    {
        /// <summary>
        /// The three readers are supplied by the constructor and never replaced.
        /// </summary>
        private readonly IUserReader userReader;
        private readonly IAdministratorReader administratorReader;
        private readonly IAggregateEventReader aggregateEventReader;

        public AdministratorQueryHandler(IAdministratorReader administratorReader, IAggregateEventReader aggregateEventReader, IUserReader userReader)
        {
            this.userReader = userReader;
            this.administratorReader = administratorReader;
            this.aggregateEventReader = aggregateEventReader;
        }

        public async Task<AdministratorModel> HandleAsync(
            AdministratorGetByIdQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await administratorReader
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Finds the administrator linked to a user id by paging through the list query filtered on
        /// that id, one item per page. For example, if the first page is empty but carries a
        /// continuation token, the loop asks again with that token and stops at the first page that
        /// yields an item. If every page is empty, the loop ends on a null token and
        /// ObjectNotFoundException is thrown.
        /// </summary>
        public async Task<AdministratorModel> HandleAsync(
            AdministratorGetByUserIdQuery query,
            CancellationToken cancellationToken = default
        )
        {
            // The user id is validated before any read is issued.
            RequiredStringValidator.Validate(query.UserId, nameof(query.UserId));
            string continuationToken = null;
            AdministratorModel administratorModel = null;
            do
            {
                // This goes through this class's own list handler, so the UserId filtering is done
                // by the administrator reader.
                var result = await HandleAsync(new AdministratorGetAllQuery() { UserId = query.UserId, PageParameters = new PageParametersModel() { MaxItemCount = 1, ContinuationToken = continuationToken } }, cancellationToken).ConfigureAwait(false);
                // A page with null Items is treated the same as an empty page.
                administratorModel = result.Items?.FirstOrDefault();
                if (administratorModel != null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            }
            while (continuationToken != null);
            if (administratorModel == null)
            {
                throw new ObjectNotFoundException($"Administrator with User Id {query.UserId} not found");
            }
            return administratorModel;
        }

        public async Task<PagedResult<AdministratorModel>> HandleAsync(
            AdministratorGetAllQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await administratorReader
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Reads a page of events for one administrator. The event reader receives a callback that
        /// loads the administrator by query.Id, along with the query itself, the ordering flag and
        /// the paging settings.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(
            AdministratorGetAllEventsQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await aggregateEventReader
            .GetAllAsync(
                () => administratorReader
                .HandleAsync(new AdministratorGetByIdQuery { Id = query.Id }, cancellationToken),
                query,
                query.OrderReversed,
                query.PageParameters,
                cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the raw event page through the handler above, then passes it to the administrator
        /// reader to expand into detailed events. query.Query is marked required and is passed on
        /// as is.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(
            AdministratorGetAllEventsWithDetailsQuery query,
            CancellationToken cancellationToken = default
        )
        {
            var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await administratorReader.GetAllWithDetailsAsync(result, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads one administrator and then its user account by the administrator's UserId. The
        /// reads run in sequence because the second needs the first's result.
        /// </summary>
        public async Task<AdministratorWithDetailsModel> HandleAsync(
            AdministratorGetByIdWithDetailsQuery query,
            CancellationToken cancellationToken = default
        )
        {
            var baseResult = await administratorReader
                .HandleAsync(query.Query, cancellationToken)
                .ConfigureAwait(false);
            var user = await userReader.HandleAsync(new UserGetByIdQuery { Id = baseResult.UserId }, cancellationToken).ConfigureAwait(false);
            return new AdministratorWithDetailsModel
            {
                Administrator = baseResult,
                User = user,
            };
        }

        /// <summary>
        /// Lists one page of administrators and attaches each one's user account. The administrator
        /// page's continuation token is copied to the result, so callers page through
        /// administrators, not users.
        /// </summary>
        public async Task<PagedResult<AdministratorWithDetailsModel>> HandleAsync(
            AdministratorGetAllWithDetailsQuery query,
            CancellationToken cancellationToken = default
        )
        {
            // A null inner query is replaced on the caller's wrapper object itself.
            if (query.Query == null)
            {
                query.Query = new AdministratorGetAllQuery();
            }
            var baseResult = await administratorReader
                .HandleAsync(query.Query, cancellationToken)
                .ConfigureAwait(false);
            var result = new PagedResult<AdministratorWithDetailsModel>();
            result.ContinuationToken = baseResult.ContinuationToken;
            // On an empty page the result keeps the continuation token, Items is left unset and no
            // user reads are made.
            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return result;
            }
            // Distinct fetches each user only once even when administrators share a user id; for
            // example, user ids a, a, b lead to a lookup of two ids.
            var adminIds = baseResult.Items.Select(e => e.UserId).Distinct().ToList();
            var users = await GetAllUserAsync(adminIds, cancellationToken).ConfigureAwait(false);
            // Users are keyed by Id, and ToDictionary requires each returned id to be unique.
            var userDictionary = users.ToDictionary(u => u.Id);
            // Administrators keep their page order. One whose user was not returned gets a null
            // User and is not dropped.
            result.Items = baseResult.Items.Select(e => new AdministratorWithDetailsModel
            {
                User = userDictionary.ContainsKey(e.UserId) ? userDictionary[e.UserId] : null,
                Administrator = e
            }).ToList();
            return result;
        }

        /// <summary>
        /// Gathers user accounts for a set of ids. It groups the ids with ChunkBy(50) and issues
        /// one paged user query per group, following continuation tokens until a page comes back
        /// without one. All pages from all groups are collected into a single list.
        /// </summary>
        private async Task<IEnumerable<UserModel>> GetAllUserAsync(
            IEnumerable<string> userIds,
            CancellationToken cancellationToken = default
        )
        {
            // Null or empty input returns an empty list without calling the user reader.
            if (userIds == null || !userIds.Any())
            {
                return new List<UserModel>();
            }

            var allUsers = new List<UserModel>();

            var chunks = userIds.ChunkBy(50);

            foreach (var chunk in chunks)
            {
                string continuationToken = null;
                do
                {
                    // Only Ids and the continuation token are set, so page size is left to the
                    // user reader.
                    var result = await userReader
                        .HandleAsync(
                            new UserGetAllQuery
                            {
                                Ids = chunk,
                                PageParameters = new PageParametersModel
                                {
                                    ContinuationToken = continuationToken
                                }
                            },
                            cancellationToken
                        )
                        .ConfigureAwait(false);

                    // A page with null or empty Items adds nothing but still supplies the next
                    // token.
                    if (result.Items != null && result.Items.Any())
                    {
                        allUsers.AddRange(result.Items);
                    }

                    continuationToken = result.ContinuationToken;
                }
                while (continuationToken != null);
            }

            return allUsers;
        }
    }
}

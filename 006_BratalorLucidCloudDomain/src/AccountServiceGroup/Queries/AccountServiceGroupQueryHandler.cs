/*
 * Answers service group queries from the reader and validates the required keys before each read.
 * Lookups by id go straight to the reader. List queries either return one page or, when unpaged,
 * gather every page through AggregateReaderIterator. Summary, detail and by-name queries build on
 * these two: summaries map a list result, details add service summaries to a single group, and a
 * name lookup hands a filtered list query to AggregateReaderIterator.GetSingleAsync.
 */
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Service.Queries;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries
{
    public class AccountServiceGroupQueryHandler : IAccountServiceGroupQueryHandler
    {
        private readonly IAccountServiceGroupReader accountServiceGroupReader;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IServiceQueryHandler serviceQueryHandler;

        public AccountServiceGroupQueryHandler(
            IAccountServiceGroupReader accountServiceGroupReader,
            IClientQueryHandler clientQueryHandler,
            IServiceQueryHandler serviceQueryHandler)
        {
            this.accountServiceGroupReader = accountServiceGroupReader;
            this.clientQueryHandler = clientQueryHandler;
            this.serviceQueryHandler = serviceQueryHandler;
        }

        /// <summary>
        /// Keeps only Id and Name and serves as the projection for summary results.
        /// </summary>
        public static AccountServiceGroupSummaryModel Map(AccountServiceGroupModel model) =>
            new AccountServiceGroupSummaryModel { Id = model.Id, Name = model.Name };

        public async Task<AccountServiceGroupModel> HandleAsync(AccountServiceGroupGetByIdQuery query, 
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await accountServiceGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AccountServiceGroupModel>> HandleAsync(AccountServiceGroupGetAllQuery query,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            PagedResult<AccountServiceGroupModel> result;

            // Paged queries return whatever single page and continuation token the reader gives.
            if (query.Paged)
                result = await accountServiceGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            else
            {
                // The iterator calls this lambda with page parameters and ids. Each call writes
                // these onto the caller's query object, so its Ids and PageParameters have changed
                // once this returns.
                var items = await AggregateReaderIterator.GetAllWithIdsAsync<AccountServiceGroupModel>(async (p, ids) =>
                {
                    query.Ids = ids;
                    query.PageParameters = p;
                    return await accountServiceGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                },
                    query.Ids).ConfigureAwait(false);

                // The continuation token is null here because every page has already been read.
                result = new PagedResult<AccountServiceGroupModel>
                {
                    ContinuationToken = null,
                    Items = items
                };
            }

            return result;
        }

        public async Task<PagedResult<AccountServiceGroupSummaryModel>> HandleAsync(
            AccountServiceGroupGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            // Reuses the list handler, so the same paging rules and AccountId check apply to the
            // inner query.
            var aggregateServiceGroups = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            // The continuation token passes through unchanged, and a null item list stays null
            // rather than becoming empty.
            var result = new PagedResult<AccountServiceGroupSummaryModel>
            {
                ContinuationToken = aggregateServiceGroups.ContinuationToken,
                Items = aggregateServiceGroups.Items?.Select(Map).ToList()
            };

            return result;
        }

        public async Task<AccountServiceGroupWithDetailsModel> HandleAsync(AccountServiceGroupGetByIdWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            // Loading through the by-id handler repeats its validation and whatever the reader
            // does when the group is absent.
            var aggregateServiceGroup = new AccountServiceGroupWithDetailsModel
            {
                AccountServiceGroup = await HandleAsync(new AccountServiceGroupGetByIdQuery
                {
                    AccountId = query.AccountId,
                    Id = query.Id
                }, cancellationToken).ConfigureAwait(false)
            };

            // With no service ids, the service query is skipped and Services stays null.
            if (aggregateServiceGroup.AccountServiceGroup.ServiceIds != null && aggregateServiceGroup.AccountServiceGroup.ServiceIds.Any())
            {
                // Only published, non-archived services are fetched, in one unpaged query, so ids
                // that are archived, unpublished or unknown are left out of Services.
                var services = await serviceQueryHandler.HandleAsync(new ServiceGetAllSummariesQuery
                {
                    Query = new ServiceGetAllQuery
                    {
                        Paged = false,
                        Ids = aggregateServiceGroup.AccountServiceGroup.ServiceIds,
                        Archived = false,
                        Published = true
                    }
                }, cancellationToken).ConfigureAwait(false);

                aggregateServiceGroup.Services = services.Items;
            }
            
            return aggregateServiceGroup;
        }

        public async Task<AccountServiceGroupModel> HandleAsync(AccountServiceGroupGetByNameQuery query, 
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));

            // The name acts as a filter on a list query, and the iterator fills in the page
            // parameters on each call.
            var getAllQuery = new AccountServiceGroupGetAllQuery
            {
                AccountId = query.AccountId,
                Name = query.Name
            };

            // The message string is supplied for the no-match case; the command handler's name
            // check treats an ObjectNotFoundException from this lookup as a free name.
            return await AggregateReaderIterator.GetSingleAsync(async (p) =>
            {
                getAllQuery.PageParameters = p;
                return await accountServiceGroupReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
            },
                $"AccountServiceGroup with Name {query.Name} not found").ConfigureAwait(false);
        }
    }
}

/*
 * Answers client group queries by validating the required ids, then reading through the group
 * reader, and for the details view also through the client query handler. Unpaged listings and
 * lookup by name are built on AggregateReaderIterator, which receives a callback that sets page
 * parameters on the query and calls the reader. Summaries and the details view reuse the list and
 * by-id handlers rather than reading directly. Map turns a full group into its summary.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries
{
    public class ClientGroupQueryHandler : IClientGroupQueryHandler
    {
        private readonly IClientGroupReader clientGroupReader;
        private readonly IClientQueryHandler clientQueryHandler;

        public ClientGroupQueryHandler(IClientGroupReader clientGroupReader, IClientQueryHandler clientQueryHandler)
        {
            this.clientGroupReader = clientGroupReader;
            this.clientQueryHandler = clientQueryHandler;
        }
        
        public async Task<ClientGroupModel> HandleAsync(ClientGroupGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await clientGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        
        public async Task<PagedResult<ClientGroupModel>> HandleAsync(ClientGroupGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            
            // A paged request makes a single reader call and returns the reader's result
            // unchanged.
            if (query.Paged)
            {
                return await clientGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            
            var iterator = await AggregateReaderIterator.GetAllAsync(async p =>
            {
                // The callback overwrites PageParameters on the caller's own query object, so
                // afterwards that object holds the parameters of the last page read.
                query.PageParameters = p;
                return await clientGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }, 1000).ConfigureAwait(false);
            
            // The gathered items are returned as one result with no continuation token.
            return new PagedResult<ClientGroupModel>
            {
                ContinuationToken = default(string),
                Items = iterator
            };
        }
        
        public async Task<PagedResult<ClientGroupSummaryModel>> HandleAsync(ClientGroupGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            var results = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            // The continuation token is kept and each item is mapped to its id and name; null
            // items stay null.
            return new PagedResult<ClientGroupSummaryModel> {ContinuationToken = results.ContinuationToken, Items = results.Items?.Select(Map).ToList()};
        }

        public async Task<ClientGroupWithDetailsModel> HandleAsync(ClientGroupGetByIdWithDetailsQuery query,
            CancellationToken cancellationToken = new CancellationToken())
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var model = new ClientGroupWithDetailsModel();
            model.ClientGroup = await HandleAsync(new ClientGroupGetByIdQuery{AccountId = query.AccountId, Id = query.Id}, cancellationToken).ConfigureAwait(false);

            // Clients are fetched only when the group lists ids; otherwise Clients stays null.
            if (model.ClientGroup.ClientIds != null && model.ClientGroup.ClientIds.Any())
            {
                // The client query is unpaged, scoped to the account and the group's ids, and
                // passes Archived = false, so Clients need not match ClientIds one for one.
                model.Clients = (await clientQueryHandler.HandleAsync(new ClientGetAllSummariesQuery
                {
                    Query = new ClientGetAllQuery
                    {
                        Paged = false,
                        AccountId = query.AccountId,
                        Ids = model.ClientGroup.ClientIds,
                        Archived = false
                    }
                }, cancellationToken).ConfigureAwait(false)).Items;
            }

            return model;
        }

        public async Task<ClientGroupModel> HandleAsync(ClientGroupGetByNameQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));
            
            // The name lookup reuses the list query with Name set, and GetSingleAsync receives the
            // message to use when no group matches.
            var getAllQuery = new ClientGroupGetAllQuery {AccountId = query.AccountId, Name = query.Name};
            return await AggregateReaderIterator.GetSingleAsync(async p =>
                    {
                        getAllQuery.PageParameters = p;
                        return await clientGroupReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
                    }, $"ClientGroup with {nameof(query.Name)} {query.Name} not found")
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Used by the summaries handler to reduce each group to its id and name.
        /// </summary>
        public static ClientGroupSummaryModel Map(ClientGroupModel model)
        {
            return new ClientGroupSummaryModel {Id = model.Id, Name = model.Name};
        }
    }
}

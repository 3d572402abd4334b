/*
 * Answers read queries for account-service records, optionally combined with the matching virtual
 * items. A by-Id lookup validates both key parts and goes to the reader; the detailed variant then
 * attaches the virtual item whose Id equals the record's Id. A list query goes straight to the
 * reader when paged. Otherwise, GetAllAsync pulls pages of up to 1000 until the reader returns no
 * continuation token, and the combined items are returned without a token. The all-with-details
 * path runs the list query, fetches the matching virtual items in a single unpaged query, and
 * keeps only the records that have a matching virtual item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountService.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountService.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Queries
{
    /// <summary>
    /// Handles <see cref="IAccountServiceQuery{TModel}"/>.
    /// </summary>
    public class AccountServiceQueryHandler : IAccountServiceQueryHandler
    {
        /// <summary>
        /// The virtual-item handler is used only to attach details; all account-service data comes
        /// from the reader.
        /// </summary>
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
        private readonly IAccountServiceReader accountServiceReader;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountServiceQueryHandler"/> class. 
        /// </summary>
        /// <param name="accountServiceReader">A database access object for <see cref="AccountServiceModel"/>.</param>
        /// <param name="virtualItemQueryHandler">A handler for queries for <see cref="VirtualItemModel"/>.</param>
        public AccountServiceQueryHandler(
            IAccountServiceReader accountServiceReader,
            IVirtualItemQueryHandler virtualItemQueryHandler)
        {
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.accountServiceReader = accountServiceReader;
        }

        #endregion

        #region IAccountServiceQuery

        /// <inheritdoc />
        public async Task<AccountServiceModel> HandleAsync(AccountServiceGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await accountServiceReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        public async Task<AccountServiceWithDetailsModel> HandleAsync(AccountServiceGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            // Reusing the by-Id overload means the AccountId and Id validation also applies to the
            // detailed lookup.
            var model = new AccountServiceWithDetailsModel
            {
                AccountService = await HandleAsync(new AccountServiceGetByIdQuery
                {
                    AccountId = query.AccountId,
                    Id = query.Id
                }, cancellationToken).ConfigureAwait(false)
            };

            model.VirtualItem = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetByIdQuery
            {
                Id = model.AccountService.Id,
                Language = query.Language
            }, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <inheritdoc />
        public async Task<PagedResult<AccountServiceWithDetailsModel>> HandleAsync(AccountServiceGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            // The inner query decides paging; its continuation token is passed through unchanged
            // to the detailed result.
            var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            List<AccountServiceWithDetailsModel> pagedItems;
            if (result?.Items == null || !result.Items.Any())
            {
                pagedItems = new List<AccountServiceWithDetailsModel>();
                return new PagedResult<AccountServiceWithDetailsModel>
                {
                    Items = pagedItems,
                    ContinuationToken = result.ContinuationToken
                };
            }
            // The page's record Ids are used directly as virtual item Ids for the batch lookup.
            var ids = result?.Items
                ?.Select(i => i.Id)
                .ToList();

            // A single batch query fetches all the needed virtual items, which are keyed by Id for
            // lookup. ToDictionary throws if two returned items share an Id. The Archived filter
            // is passed through, so records whose virtual item is filtered out are dropped below.
            var virtualItems = (await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery
                    {
                        Ids = ids,
                        Paged = false,
                        Language = query.Language,
                        Archived = query.Archived
                    },
                    cancellationToken)
                .ConfigureAwait(false))?.Items
                ?.ToDictionary(p => p.Id) ?? new Dictionary<string, VirtualItemModel>();

            pagedItems = new List<AccountServiceWithDetailsModel>();

            // Reader order is kept, and records without a matching virtual item are omitted. For
            // example, a page with Ids a, b and c where only a and c come back yields two entries
            // and keeps the same token.
            foreach (var item in result.Items)
            {
                if (virtualItems.ContainsKey(item.Id))
                {
                    var pagedItem = new AccountServiceWithDetailsModel
                    {
                        AccountService = item,
                        VirtualItem = virtualItems[item.Id]
                    };
                    pagedItems.Add(pagedItem);
                }
            }

            return new PagedResult<AccountServiceWithDetailsModel>
            {
                Items = pagedItems,
                ContinuationToken = result.ContinuationToken
            };
        }

        /// <inheritdoc />
        public async Task<PagedResult<AccountServiceModel>> HandleAsync(AccountServiceGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // AccountId is required in both the paged and the unpaged modes.
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            if (query.Paged)
            {
                return await accountServiceReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            // GetAllAsync always returns a list, so an unpaged result has Items that are never
            // null, and its ContinuationToken is null.
            var items = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
            return new PagedResult<AccountServiceModel>
            {
                ContinuationToken = null,
                Items = items ?? new List<AccountServiceModel>()
            };
        }
        
        /// <summary>
        /// This method overwrites query.PageParameters on the caller's query in every round. The
        /// loop ends only when the reader returns a null token. For example, 1000 items with token
        /// t1 followed by 250 items with a null token gives 1250 items from two reader calls.
        /// </summary>
        private async Task<IEnumerable<AccountServiceModel>> GetAllAsync(AccountServiceGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var items = new List<AccountServiceModel>();

            string continuationToken = null;

            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };

                var accountServiceResult = await accountServiceReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                // A page that has null or empty Items adds nothing, but the loop still follows its
                // token.
                if (accountServiceResult.Items != null && accountServiceResult.Items.Any())
                {
                    items.AddRange(accountServiceResult.Items);
                }

                if (accountServiceResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = accountServiceResult.ContinuationToken;
            }

            return items;
        }

        #endregion
    }
}

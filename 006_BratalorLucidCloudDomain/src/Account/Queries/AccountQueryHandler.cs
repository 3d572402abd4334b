/*
 * Answers account read queries through the account reader, and every account model it returns
 * passes through AccountPropertyCalculator first, whether it was read singly, listed, or found by
 * user, customer or subscription id. Summary queries reuse these handlers and then map down to id,
 * customer and licence. The remote sign-up link is built from the by-id read, so an unknown
 * account fails before a token is made, and the token itself comes from the encryption step of the
 * token query. Event queries go through the aggregate event reader, and the detailed variant then
 * enriches that page through the account and administrator readers.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    /// <summary>
    /// Reads accounts, with the licence kill date and status worked out on every returned model,
    /// and the token and link a remote client signs up with.
    /// </summary>
    public class AccountQueryHandler : IAccountQueryHandler
    {
        /// <summary>
        /// Source of the stored account models that the by-id, list and event queries start from.
        /// </summary>
        private readonly IAccountReader accountReader;
        /// <summary>
        /// Used only when a page of events is expanded with details.
        /// </summary>
        private readonly IAdministratorReader administratorReader;
        private readonly IAggregateEventReader aggregateEventReader;
        /// <summary>
        /// Supplies the master client summary for the with-details query.
        /// </summary>
        private readonly IClientQueryHandler clientQueryHandler;
        /// <summary>
        /// Turns an account id into the remote sign-up token.
        /// </summary>
        private readonly IStringEncryptor stringEncryptor;
        /// <summary>
        /// Gives the customer portal base URL that sign-up links start with.
        /// </summary>
        private readonly ICommonConfig commonConfig;

        /// <summary>
        /// Stores the six dependencies as given; none of them is checked for null here.
        /// </summary>
        public AccountQueryHandler(IAccountReader accountReader, IAdministratorReader administratorReader, IAggregateEventReader aggregateEventReader,
            IClientQueryHandler clientQueryHandler, IStringEncryptor stringEncryptor, ICommonConfig commonConfig)
        {
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.aggregateEventReader = aggregateEventReader;
            this.clientQueryHandler = clientQueryHandler;
            this.stringEncryptor = stringEncryptor;
            this.commonConfig = commonConfig;
        }

        /// <summary>
        /// The token is the encrypted account id, so only this service can read it back.
        /// </summary>
        public AccountRemoteSignUpAuthorizationTokenModel Handle(AccountGetRemoteSignUpAuthorizationTokenQuery query)
        {
            // The id goes through RequiredStringValidator before anything is encrypted.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            // AccountId is the plain id and the token is its encrypted form, so the result carries
            // both.
            return new AccountRemoteSignUpAuthorizationTokenModel
            {
                AccountId = query.Id,
                RemoteSignUpAuthorizationToken = stringEncryptor.Encrypt(query.Id)
            };
        }

        public async Task<AccountRemoteSignUpUrlModel> HandleAsync(AccountGetRemoteSignUpUrlQuery query, CancellationToken cancellationToken = default)
        {
            // The account is read first so no link is made for an unknown account.
            var account = await HandleAsync(new AccountGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false);
            // The token is made from the id the reader returned, not straight from the query.
            var token = Handle(new AccountGetRemoteSignUpAuthorizationTokenQuery { Id = account.Id }).RemoteSignUpAuthorizationToken;

            // EscapeDataString percent-encodes characters that have meaning in a query string; for
            // example "a+b/c" becomes "a%2Bb%2Fc", so the token arrives back unchanged.
            return new AccountRemoteSignUpUrlModel
            {
                Url = $"{commonConfig.CustomerPortalBaseUrl}/remote/signup?token={Uri.EscapeDataString(token)}"
            };
        }

        /// <summary>
        /// Runs the wrapped full list query, so summaries get the same paging and calculated
        /// properties as full models.
        /// </summary>
        public async Task<PagedResult<AccountSummaryModel>> HandleAsync(AccountGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            // The continuation token is passed on unchanged, and a null Items stays null rather
            // than becoming an empty list.
            return new PagedResult<AccountSummaryModel>
            {
                ContinuationToken = result.ContinuationToken,
                Items = result.Items?.Select(Map).ToList()
            };
        }

        /// <summary>
        /// Lists accounts one page at a time through the reader, or as one result holding every
        /// page when Paged is false, and then adds calculated properties as of query.UtcNow.
        /// </summary>
        public async Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default)
        {
            PagedResult<AccountModel> result;
            if (query.Paged)
            {
                result = await accountReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // The iterator gets a lambda that reads one page for given page parameters and
                // ids, together with the caller's starting query.Ids.
                var all = await AggregateReaderIterator.GetAllWithIdsAsync(async (p, ids) =>
                {
                    // The caller's query object is reused, and its Ids and PageParameters are
                    // overwritten on each call, so it no longer holds the values it came in with.
                    query.Ids = ids;
                    query.PageParameters = p;
                    return await accountReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                }, query.Ids).ConfigureAwait(false);
                // A null continuation token marks the combined result as complete.
                result = new PagedResult<AccountModel> { ContinuationToken = null, Items = all };
            }

            // A null Items list is treated as empty, so nothing is calculated and the result is
            // returned as it is.
            foreach (var model in result.Items ?? Enumerable.Empty<AccountModel>())
            {
                // The calculation uses the query's UtcNow, so a list is evaluated as of the moment
                // the query names.
                AccountPropertyCalculator.AddProperties(model, query.UtcNow);
            }

            return result;
        }

        public async Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            var model = await accountReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // Unlike the list query, no time is passed to the calculator here.
            AccountPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Goes through the by-id handler, so validation and calculated properties apply before the
        /// mapping.
        /// </summary>
        public async Task<AccountSummaryModel> HandleAsync(AccountGetSummaryByIdQuery query, CancellationToken cancellationToken = default) =>
            Map(await HandleAsync(new AccountGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false));

        public Task<AccountModel> HandleAsync(AccountGetByUserIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.UserId, nameof(query.UserId));
            // The list query filters by UserId, and GetSingleAsync reduces it to one model, using
            // this message when nothing matches.
            return GetSingleAsync(new AccountGetAllQuery { UserId = query.UserId }, "Account with UserId " + query.UserId + " not found", cancellationToken);
        }

        public Task<AccountModel> HandleAsync(AccountGetByCustomerIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.CustomerId, nameof(query.CustomerId));
            // Same lookup pattern as by user id, filtering on CustomerId instead.
            return GetSingleAsync(new AccountGetAllQuery { CustomerId = query.CustomerId }, "Account with CustomerId " + query.CustomerId + " not found", cancellationToken);
        }

        public Task<AccountModel> HandleAsync(AccountGetBySubscriptionIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.SubscriptionId, nameof(query.SubscriptionId));
            // Same lookup pattern again, filtering on SubscriptionId.
            return GetSingleAsync(new AccountGetAllQuery { SubscriptionId = query.SubscriptionId }, "Account with SubscriptionId " + query.SubscriptionId + " not found", cancellationToken);
        }

        /// <summary>
        /// The account with a summary of its master client, when it has one.
        /// </summary>
        public async Task<AccountWithDetailsModel> HandleAsync(AccountGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var result = new AccountWithDetailsModel
            {
                Account = await HandleAsync(new AccountGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false)
            };

            // When MasterClientId is null or empty there is no client lookup, and MasterClient
            // stays null.
            if (!string.IsNullOrEmpty(result.Account.MasterClientId))
            {
                // The client is looked up under this account's id as well as its own id.
                result.MasterClient = await clientQueryHandler.HandleAsync(new ClientGetSummaryByIdQuery { AccountId = result.Account.Id, Id = result.Account.MasterClientId }, cancellationToken).ConfigureAwait(false);
            }

            return result;
        }

        public async Task<PagedResult<AggregateEventModel>> HandleAsync(AccountGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            // Reading the account is passed in as a delegate, so the event reader decides when to
            // call it; that call goes to the reader directly, so no validation or calculated
            // properties are applied to the model it returns.
            return await aggregateEventReader.GetAllAsync(() => accountReader.HandleAsync(new AccountGetByIdQuery { Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AccountGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            // The plain event page is fetched first through the handler above, then enriched with
            // details read through the account and administrator readers.
            var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
        }

        private async Task<AccountModel> GetSingleAsync(AccountGetAllQuery getAllQuery, string notFoundMessage, CancellationToken cancellationToken)
        {
            // Each page the iterator asks for rewrites PageParameters on the same query object
            // before that page is read.
            var model = await AggregateReaderIterator.GetSingleAsync(async p =>
            {
                getAllQuery.PageParameters = p;
                return await accountReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
            }, notFoundMessage).ConfigureAwait(false);
            // Calculated properties are added once, to the single model the iterator returns.
            AccountPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Customer and License are the same object references as on the account model, not copies.
        /// </summary>
        private static AccountSummaryModel Map(AccountModel model) => new AccountSummaryModel
        {
            Id = model.Id,
            Customer = model.Customer,
            License = model.License
        };
    }
}

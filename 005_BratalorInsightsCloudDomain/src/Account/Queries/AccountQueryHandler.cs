/*
 * Answers read-only questions about accounts by combining an account reader with distributor,
 * program, questionnaire, language, client, user and event lookups. Single-account methods mostly
 * go through the by-id handler, and list methods go through the get-all handler. Both enrich each
 * loaded account with computed properties for a UTC time and the configured template version. Many
 * methods drain a continuation-token pager: they request pages of up to 1000 items, append any
 * items, and stop when the reader returns a null token. Id filters are split into chunks of 400
 * before paging, and several handlers write PageParameters, Paged, UtcNow or Ids back onto the
 * query object they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Insights.Cloud.Domain.Language.Models;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Queries;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.Address.Domain.Subdivision.Queries;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    /// <summary>
    /// Implements the account query interface with readonly collaborators set in the constructor,
    /// so per-call state lives in locals and in the query objects passed in.
    /// </summary>
    public class AccountQueryHandler : IAccountQueryHandler
    {
        private readonly ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader;
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IAccountExcelWriter accountExcelWriter;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IQuestionnaireQueryHandler questionnaireQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAggregateEventReader aggregateEventReader;
        private readonly IAccountLoginReader accountLoginReader;
        private readonly Address.Domain.Country.Queries.ICountryQueryHandler countryQueryHandler;
        private readonly CurrencyExchangeRate.Queries.ICurrencyExchangeRateQueryHandler currencyExchangeRateQueryHandler;
        private readonly IClientReader clientReader;
        private readonly IAdministratorReader administratorReader;
        private readonly Address.Domain.Subdivision.Queries.ISubdivisionQueryHandler subdivisionQueryHandler;
        private readonly IUserReader userReader;
        private readonly IPandaDocConfiguration pandaDocConfiguration;
        /// <summary>
        /// Adds derived properties to loaded accounts; it is called with a timestamp and template
        /// version after every reader load in the by-id and get-all paths.
        /// </summary>
        private readonly AccountPropertyCalculator accountPropertyCalculator;
        /// <summary>
        /// Supplies the distributor id that FilterOutAddonsWithSpecialRules compares against an
        /// account's Compass distributor.
        /// </summary>
        private readonly IDistributorJalrezaConfig distributorJalrezaConfig;
        private readonly StreetAddressValidator streetAddressValidator;

        public AccountQueryHandler(
            IAccountReader accountReader,
            IAggregateEventReader aggregateEventReader,
            ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader,
            ISoftwareProductQueryHandler softwareProductQueryHandler,
            ILanguageQueryHandler languageQueryHandler,
            IDistributorQueryHandler distributorQueryHandler,
            IAccountExcelWriter accountExcelWriter,
            IProgramQueryHandler programQueryHandler,
            IQuestionnaireQueryHandler questionnaireQueryHandler,
            IAccountLoginReader accountLoginReader,
            Address.Domain.Country.Queries.ICountryQueryHandler countryQueryHandler,
            CurrencyExchangeRate.Queries.ICurrencyExchangeRateQueryHandler currencyExchangeRateQueryHandler,
            IClientReader clientReader,
            IAdministratorReader administratorReader,
            Address.Domain.Subdivision.Queries.ISubdivisionQueryHandler subdivisionQueryHandler,
            IUserReader userReader,
            IPandaDocConfiguration pandaDocConfiguration,
            AccountPropertyCalculator accountPropertyCalculator,
            IDistributorJalrezaConfig distributorJalrezaConfig)
        {
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.distributorQueryHandler = distributorQueryHandler;
            this.accountExcelWriter = accountExcelWriter;
            this.programQueryHandler = programQueryHandler;
            this.questionnaireQueryHandler = questionnaireQueryHandler;
            this.accountReader = accountReader;
            this.aggregateEventReader = aggregateEventReader;
            this.accountLoginReader = accountLoginReader;
            this.countryQueryHandler = countryQueryHandler;
            this.currencyExchangeRateQueryHandler = currencyExchangeRateQueryHandler;
            this.clientReader = clientReader;
            this.administratorReader = administratorReader;
            this.subdivisionQueryHandler = subdivisionQueryHandler;
            this.userReader = userReader;
            this.pandaDocConfiguration = pandaDocConfiguration;
            this.accountPropertyCalculator = accountPropertyCalculator;
            this.distributorJalrezaConfig = distributorJalrezaConfig;
            // The validator is built here from the country and subdivision handlers rather than
            // injected, so it shares those handler instances.
            this.streetAddressValidator = new StreetAddressValidator(this.countryQueryHandler, subdivisionQueryHandler);
        }

        /// <summary>
        /// Loads one account straight from the reader and then enriches it; the other methods here
        /// call this overload whenever they need a single enriched account, so a missing account
        /// surfaces from the reader through them.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Rejects a missing id before any storage call is made.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var result = await this.accountReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // Uses the current UTC time, so two loads of the same account moments apart can
            // compute different time-based properties.
            this.accountPropertyCalculator.AddProperties(result, DateTime.UtcNow, this.pandaDocConfiguration.TemplateVersion);
            return result;
        }

        /// <summary>
        /// Returns one page when query.Paged is set, otherwise every matching account gathered
        /// across all pages with a null continuation token; both paths enrich each item with the
        /// same query.UtcNow.
        /// </summary>
        public async Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // NOTE: Adding this to ensure there is a utcNow time for this query, for use in getting/computing properties 
            if (query.UtcNow == null)
            {
                // Written back onto the caller's query, so a reused query keeps this first
                // timestamp, and every page in the loop below is enriched against the same
                // instant.
                query.UtcNow = DateTime.UtcNow;
            }

            // In paged mode the caller's PageParameters pass through unchanged and the reader's
            // continuation token is returned, so the caller can request the next page.
            if (query.Paged)
            {
                var pagedResult = await this.accountReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    foreach (var account in pagedResult.Items)
                    {
                        this.accountPropertyCalculator.AddProperties(account, query.UtcNow.Value, this.pandaDocConfiguration.TemplateVersion);
                    }
                }
                return pagedResult;
            }

            // Set to true so the reader treats each request in the loop as a single page; the
            // caller's query keeps Paged true and the last PageParameters afterwards.
            query.Paged = true;
            var items = new List<AccountModel>();
            string continuationToken = null;
            while (true)
            {
                // Each iteration replaces the page parameters, discarding any the caller set; the
                // first request carries a null token. Example: 2500 matches come back as pages of
                // 1000, 1000 and 500, the last with a null token.
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };
                var pagedResult = await this.accountReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    foreach (var account in pagedResult.Items)
                    {
                        this.accountPropertyCalculator.AddProperties(account, query.UtcNow.Value, this.pandaDocConfiguration.TemplateVersion);
                    }
                    // Items are appended in page order, so the combined list keeps the reader's
                    // ordering across pages.
                    items.AddRange(pagedResult.Items);
                }
                // A null token is the only exit; a page with no items but a token still leads to
                // another request.
                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = pagedResult.ContinuationToken;
            }
            // The token is null because every page has already been read.
            return new PagedResult<AccountModel>
            {
                ContinuationToken = null,
                Items = items
            };
        }

        /// <summary>
        /// Collects only account ids, across every page and every id chunk, and returns them in one
        /// result with no token.
        /// </summary>
        public async Task<PagedResult<string>> HandleAsync(AccountGetAllIdsQuery query, CancellationToken cancellationToken)
        {
            // A missing inner query means no filters, which asks for all account ids.
            AccountGetAllQuery subQuery = query.Query ?? new AccountGetAllQuery();
            var ids = new List<string>();
            string continuationToken = null;
            // The single null entry makes the outer loop run exactly once with no id filter when
            // the caller gave no ids.
            IEnumerable<IEnumerable<string>> idChunks = new List<IEnumerable<string>> { null };
            if (subQuery.Ids != null && subQuery.Ids.Any())
            {
                // Ids are split into chunks of at most 400. For example, 900 ids give chunks of
                // 400, 400 and 100, each paged separately, with results concatenated in chunk
                // order.
                idChunks = subQuery.Ids.ChunkBy(400);
            }
            foreach (var idChunk in idChunks)
            {
                // Reset for each chunk, since each chunk is a separate query and starts from its
                // first page.
                continuationToken = null;
                while (true)
                {
                    subQuery.PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    };
                    // Overwrites the shared sub-query's Ids each time, so after the method returns
                    // the caller's inner query holds the last chunk.
                    subQuery.Ids = idChunk;
                    // The sub-query is wrapped in a fresh ids query so the reader sees only this
                    // chunk and page.
                    var pagedResult = await this.accountReader.HandleAsync(new AccountGetAllIdsQuery
                        {
                            Query = subQuery
                        },
                        cancellationToken).ConfigureAwait(false);
                    if (pagedResult.Items != null && pagedResult.Items.Any())
                    {
                        ids.AddRange(pagedResult.Items);
                    }
                    if (pagedResult.ContinuationToken == null)
                    {
                        break;
                    }
                    continuationToken = pagedResult.ContinuationToken;
                }
            }
            return new PagedResult<string>
            {
                ContinuationToken = null,
                Items = ids
            };
        }

        /// <summary>
        /// Lists accounts linked through the given account's clients. It finds the account's
        /// clients that have a remote client, then loads the accounts those remote clients point
        /// to.
        /// </summary>
        public async Task<PagedResult<AccountModel>> HandleAsync(AccountGetRemoteChildAccountsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            // Paging applies to clients, not accounts; the token returned to the caller belongs to
            // the client listing.
            var clientResult = await this.GetAllRemoteClientsWithMasterClientAsync(query.Id, query.Paged, query.PageParameters, cancellationToken).ConfigureAwait(false);
            if (clientResult.Items == null || !clientResult.Items.Any())
            {
                // An empty client page still returns the client token so a caller can continue to
                // later pages.
                return new PagedResult<AccountModel>
                {
                    ContinuationToken = clientResult.ContinuationToken,
                    Items = new List<AccountModel>()
                };
            }

            // Clients whose remote client has no account id are dropped, so the result can hold
            // fewer accounts than the page had clients.
            var ids = clientResult.Items.Where(c => !string.IsNullOrEmpty(c.RemoteClient?.AccountId)).Select(c => c.RemoteClient.AccountId).ToList();
            // Every id from this client page is loaded in full, whatever page size the caller
            // asked for.
            var children = await this.GetAllWithIdsAsync(ids, cancellationToken).ConfigureAwait(false);
            return new PagedResult<AccountModel>
            {
                ContinuationToken = clientResult.ContinuationToken,
                Items = children
            };
        }

        /// <summary>
        /// Lists an account's clients that have a remote client: one page with the caller's
        /// parameters when paged, otherwise all pages drained in batches of 1000.
        /// </summary>
        public async Task<PagedResult<ClientModel>> GetAllRemoteClientsWithMasterClientAsync(string accountId, bool paged, PageParametersModel pageParameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            if (paged)
            {
                // Both branches send the same filter values; only PageParameters differ between
                // them.
                return await this.clientReader.HandleAsync(new ClientGetAllQuery
                {
                    AccountId = accountId,
                    HasRemoteClient = true,
                    RemoteClientId = "1",
                    PageParameters = pageParameters
                }, cancellationToken).ConfigureAwait(false);
            }

            var items = new List<ClientModel>();
            string continuationToken = null;
            while (true)
            {
                var pagedResult = await this.clientReader.HandleAsync(new ClientGetAllQuery
                {
                    AccountId = accountId,
                    HasRemoteClient = true,
                    RemoteClientId = "1",
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    }
                }, cancellationToken).ConfigureAwait(false);
                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    items.AddRange(pagedResult.Items);
                }
                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = pagedResult.ContinuationToken;
            }
            return new PagedResult<ClientModel>
            {
                ContinuationToken = null,
                Items = items
            };
        }

        /// <summary>
        /// Finds the first account with the given user id by asking the get-all handler for one
        /// item per page, following tokens until an item appears or the pages run out.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountGetByUserIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.UserId, nameof(query.UserId));

            string continuationToken = null;
            AccountModel account = null;
            while (true)
            {
                var pagedResult = await this.HandleAsync(new AccountGetAllQuery
                {
                    UserId = query.UserId,
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = 1,
                        ContinuationToken = continuationToken
                    }
                }, cancellationToken).ConfigureAwait(false);
                // Stops at the first non-empty page, so with several matches only the first
                // returned one is used; empty pages that carry a token are skipped.
                account = pagedResult.Items?.FirstOrDefault();
                if (account != null || pagedResult.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = pagedResult.ContinuationToken;
            }

            // No match at all becomes ObjectNotFoundException rather than a null return.
            if (account == null)
            {
                throw new ObjectNotFoundException($"Account with User Id {query.UserId} not found");
            }
            return account;
        }

        /// <summary>
        /// Same one-item paging search as the user id lookup, filtering by customer id instead.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountGetByCustomerIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.CustomerId, nameof(query.CustomerId));

            string continuationToken = null;
            AccountModel account = null;
            while (true)
            {
                var pagedResult = await this.HandleAsync(new AccountGetAllQuery
                {
                    CustomerId = query.CustomerId,
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = 1,
                        ContinuationToken = continuationToken
                    }
                }, cancellationToken).ConfigureAwait(false);
                account = pagedResult.Items?.FirstOrDefault();
                if (account != null || pagedResult.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = pagedResult.ContinuationToken;
            }

            if (account == null)
            {
                throw new ObjectNotFoundException($"Account with CustomerId {query.CustomerId} not found");
            }
            return account;
        }

        /// <summary>
        /// Same one-item paging search, filtering by subscription id; throws
        /// ObjectNotFoundException when no page holds a match.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountGetBySubscriptionIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.SubscriptionId, nameof(query.SubscriptionId));

            string continuationToken = null;
            AccountModel account = null;
            while (true)
            {
                var pagedResult = await this.HandleAsync(new AccountGetAllQuery
                {
                    SubscriptionId = query.SubscriptionId,
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = 1,
                        ContinuationToken = continuationToken
                    }
                }, cancellationToken).ConfigureAwait(false);
                account = pagedResult.Items?.FirstOrDefault();
                if (account != null || pagedResult.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = pagedResult.ContinuationToken;
            }

            if (account == null)
            {
                throw new ObjectNotFoundException($"Account with SubscriptionId {query.SubscriptionId} not found");
            }
            return account;
        }

        /// <summary>
        /// Same one-item paging search, filtering by referral code; the referral info handler
        /// relies on its ObjectNotFoundException for an unknown code.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountGetByReferralCodeQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.ReferralCode, nameof(query.ReferralCode));

            string continuationToken = null;
            AccountModel account = null;
            while (true)
            {
                var pagedResult = await this.HandleAsync(new AccountGetAllQuery
                {
                    ReferralCode = query.ReferralCode,
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = 1,
                        ContinuationToken = continuationToken
                    }
                }, cancellationToken).ConfigureAwait(false);
                account = pagedResult.Items?.FirstOrDefault();
                if (account != null || pagedResult.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = pagedResult.ContinuationToken;
            }

            if (account == null)
            {
                throw new ObjectNotFoundException($"Account with Referral Code {query.ReferralCode} not found");
            }
            return account;
        }

        /// <summary>
        /// Gives the event reader a delegate that loads the account by id. The delegate calls the
        /// reader directly, so that account lacks the computed properties the by-id handler adds.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(AccountGetAllEventsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await this.aggregateEventReader.GetAllAsync<AccountModel>(() => this.accountReader.HandleAsync(new AccountGetByIdQuery
                    {
                        Id = query.Id
                    },
                    cancellationToken),
                query,
                query.OrderReversed,
                query.PageParameters,
                cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the event page first, then has the account reader attach details, handing it the
        /// administrator reader; paging comes from query.Query.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AccountGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var events = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await this.accountReader.GetAllWithDetailsAsync(this.administratorReader, events, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Drops a fixed set of protected add-on products from a list. The set is kept only when
        /// the account holds the Compass program and its Compass distributor equals the configured
        /// distributor id.
        /// </summary>
        private IEnumerable<SoftwareProductModel> FilterOutAddonsWithSpecialRules(IEnumerable<SoftwareProductModel> availiableAddons, AccountModel account)
        {
            // If there are no available addons, return them early.
            if (availiableAddons == null || !availiableAddons.Any())
            {
                // Null stays null and an empty sequence is returned as the same instance.
                return availiableAddons;
            }

            // If the account has the Compass program.
            if (account.License?.ProgramIds?.Any(p => p == "compass") == true)
            {
                // And if it is an account that has upgraded, override all compass behaviour and return all available addons.
                if (account.Settings?.Compass?.DistributorId != null && account.Settings.Compass.DistributorId == this.distributorJalrezaConfig.DistributorId)
                {
                    return availiableAddons;
                }
            }

            // Example: add-ons appointment, x and associates on an account without the configured
            // distributor yield only x, returned in a new list.
            var protectedSoftwareProductIds = new HashSet<string> { "appointment", "clientengagement", "methylationpro", "associates" };
            return availiableAddons.Where(a => !protectedSoftwareProductIds.Contains(a.Id)).ToList();
        }

        /// <summary>
        /// Builds the profile view from the enriched account, its user, and up to two distributors
        /// named by the account's business profile and Compass settings.
        /// </summary>
        public async Task<AccountProfileWithDetailsModel> HandleAsync(AccountGetProfileWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var model = new AccountProfileWithDetailsModel();
            model.Account = await this.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);
            // The user lookup needs the loaded account's UserId, so the two calls run in sequence.
            model.User = await this.userReader.HandleAsync(new UserGetByIdQuery
            {
                Id = model.Account.UserId
            }, cancellationToken).ConfigureAwait(false);

            // Created even when neither distributor id is set, so callers always get a non-null
            // details object whose distributor fields may be null.
            model.BusinessProfileDetails = new AccountBusinessProfileDetailsModel();
            if (!string.IsNullOrEmpty(model.Account.BusinessProfile?.DistributorInfo?.DistributorId))
            {
                model.BusinessProfileDetails.Distributor = await this.distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery
                {
                    Id = model.Account.BusinessProfile.DistributorInfo.DistributorId
                }, cancellationToken).ConfigureAwait(false);
            }
            if (!string.IsNullOrEmpty(model.Account.Settings?.Compass?.DistributorId))
            {
                model.BusinessProfileDetails.OptionalDistributor = await this.distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery
                {
                    Id = model.Account.Settings.Compass.DistributorId
                }, cancellationToken).ConfigureAwait(false);
            }
            return model;
        }

        /// <summary>
        /// Builds the settings view: the account, its licensed distributors, and published
        /// languages. Compass or Advanced Food sections are added only when the license lists those
        /// program ids.
        /// </summary>
        public async Task<AccountSettingsDetailsModel> HandleAsync(AccountGetSettingsWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var account = await this.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            // Stays null, not empty, when the license has no distributor ids.
            IEnumerable<DistributorModel> licenseDistributors = null;
            if (account.License?.DistributorIds != null && account.License.DistributorIds.Any())
            {
                // Paged false asks the distributor handler for all matches rather than one page.
                var result = await this.distributorQueryHandler.HandleAsync(new DistributorGetAllQuery
                {
                    Ids = account.License.DistributorIds,
                    Paged = false
                }).ConfigureAwait(false);
                licenseDistributors = result.Items?.ToList();
            }

            var availableLanguages = await this.languageQueryHandler.HandleAsync(new LanguageGetAllQuery
            {
                Published = true
            }, cancellationToken).ConfigureAwait(false);

            // Compass and AdvancedFood start null and are filled only in the matching branches
            // below, so a null section means that program is not licensed.
            var model = new AccountSettingsDetailsModel()
            {
                Account = account,
                LicenseDistributors = licenseDistributors,
                AvailableLanguages = availableLanguages,
                Compass = null,
                AdvancedFood = null
            };

            // Matches only the exact program id compass in the license's program list.
            if (account.License?.ProgramIds?.Any(i => i == "compass") == true)
            {
                // Get Compass Distributors.
                var distributor = account.Settings?.Compass?.DistributorId == null
                    ? null
                    : await this.distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery
                    {
                        Id = account.Settings.Compass.DistributorId,
                        Language = query.Language
                    }, cancellationToken).ConfigureAwait(false);

                var distributors = await this.GetAllPublishedDistributorAsync(query.Language, cancellationToken).ConfigureAwait(false);
                var distributorList = new List<DistributorModel>(distributors);
                // The account's chosen distributor is appended when the published list lacks it,
                // for example an unpublished one, so the current choice is always among the
                // options.
                if (distributor != null && distributorList.All(d => d.Id != distributor.Id))
                {
                    distributorList.Add(distributor);
                }
                // Sorted by name after the merge so an appended distributor lands in order too.
                distributorList = distributorList.OrderBy(d => d.Name).ToList();

                // Get Compass Questionnaires.
                var program = await this.programQueryHandler.HandleAsync(new ProgramGetByIdQuery { Id = "compass", Language = query.Language }, cancellationToken).ConfigureAwait(false);
                // Null when the program lists no questionnaires, which leaves
                // AvailableQuestionnaires null.
                var questionnaires = await this.GetAllQuestionnairesAsync(program.QuestionnaireIds, query.Language, cancellationToken).ConfigureAwait(false);
                // The projection is deferred and runs each time the model's sequence is
                // enumerated.
                var compassQuestionnaires = questionnaires?.Select(q => new QuestionnaireSummaryModel
                {
                    Id = q.Id,
                    Name = q.Name
                });

                model.Compass = new AccountSettingsWithDetailsCompassModel()
                {
                    Distributors = distributorList,
                    AvailableQuestionnaires = compassQuestionnaires
                };
            }

            // Independent of the Compass branch; an account licensed for both programs gets both
            // sections.
            if (account.License?.ProgramIds?.Any(i => i == "advancedfood") == true)
            {
                // Get Advanced Food Questionnaires.
                var program = await this.programQueryHandler.HandleAsync(new ProgramGetByIdQuery { Id = "advancedfood", Language = query.Language }, cancellationToken).ConfigureAwait(false);
                var questionnaires = await this.GetAllQuestionnairesAsync(program.QuestionnaireIds, query.Language, cancellationToken).ConfigureAwait(false);
                var advancedFoodQuestionnaires = questionnaires?.Select(q => new QuestionnaireSummaryModel
                {
                    Id = q.Id,
                    Name = q.Name
                });

                model.AdvancedFood = new AccountSettingsWithDetailsAdvancedFoodModel()
                {
                    AvailableQuestionnaires = advancedFoodQuestionnaires
                };
            }

            return model;
        }

        /// <summary>
        /// Reduces every published distributor to id, name and published flag; null only if the
        /// inner call returned null.
        /// </summary>
        private async Task<IEnumerable<DistributorSummaryModel>> GetAllPublishedDistributorSummariesAsync(string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            var distributors = await this.GetAllPublishedDistributorAsync(language, cancellationToken).ConfigureAwait(false);
            return distributors?.Select(d => new DistributorSummaryModel
            {
                Id = d.Id,
                Name = d.Name,
                Published = d.Published
            }).ToList();
        }

        /// <summary>
        /// Drains all published distributors for the given language, 1000 per request, sending the
        /// language on every page and following tokens until none is returned.
        /// </summary>
        private async Task<IEnumerable<DistributorModel>> GetAllPublishedDistributorAsync(string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            string continuationToken = null;
            var items = new List<DistributorModel>();
            while (true)
            {
                var distributors = await this.distributorQueryHandler.HandleAsync(new DistributorGetAllQuery
                {
                    Published = true,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    },
                    Language = language
                }, cancellationToken).ConfigureAwait(false);
                if (distributors.Items != null && distributors.Items.Any())
                {
                    items.AddRange(distributors.Items);
                }
                if (distributors.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = distributors.ContinuationToken;
            }
            return items;
        }

        /// <summary>
        /// Returns null for no ids but a possibly empty list otherwise, so callers must treat null
        /// and empty alike.
        /// </summary>
        private async Task<IEnumerable<QuestionnaireModel>> GetAllQuestionnairesAsync(IEnumerable<string> questionnaireIds, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (questionnaireIds == null || !questionnaireIds.Any())
            {
                return null;
            }

            var items = new List<QuestionnaireModel>();
            // No need to paginate, there can't be that many questionnaires per program.
            var questionnaires = await this.questionnaireQueryHandler.HandleAsync(new QuestionnaireGetAllQuery
            {
                Ids = questionnaireIds,
                Language = language
            }, cancellationToken).ConfigureAwait(false);
            // Items from this single request are copied into a new list.
            if (questionnaires.Items != null && questionnaires.Items.Any())
            {
                items.AddRange(questionnaires.Items);
            }
            return items;
        }

        /// <summary>
        /// Builds a spreadsheet of every account matching query.Query and returns its bytes.
        /// </summary>
        public async Task<byte[]> HandleAsync(AccountGetExcelFileQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var accounts = await this.GetAllAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return this.accountExcelWriter.GetFileAsBytes(accounts);
        }

        /// <summary>
        /// Drains the get-all handler in pages of 1000, overwriting the query's page parameters
        /// each round; the items come back already enriched by that handler.
        /// </summary>
        private async Task<IEnumerable<AccountModel>> GetAllAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            string continuationToken = null;
            var items = new List<AccountModel>();
            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };
                // If query.Paged is false, the handler does its own full drain and returns a null
                // token, so this loop ends after one call.
                var pagedResult = await this.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    items.AddRange(pagedResult.Items);
                }
                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = pagedResult.ContinuationToken;
            }
            return items;
        }

        /// <summary>
        /// Passes the login query straight to the login reader, with no validation or enrichment.
        /// </summary>
        public async Task<PagedResult<AccountLoginEntryModel>> HandleAsync(AccountGetAllAccountLoginQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await this.accountLoginReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Loads the account, picks its remote account ids filtered by the archived flag, and
        /// returns those accounts mapped to summaries.
        /// </summary>
        public async Task<AccountWithRemoteAccountsDetailsModel> HandleAsync(AccountGetWithRemoteAccountsDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var model = new AccountWithRemoteAccountsDetailsModel();
            model.Account = await this.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);
            // A null Archived keeps every remote account; true or false keeps only those with that
            // flag.
            var ids = model.Account.RemoteAccounts?.Where(r => query.Archived == null || r.Archived == query.Archived).Select(r => r.Id).ToList();
            if (ids == null || !ids.Any())
            {
                // Returns early with RemoteAccounts left unset when there is nothing to load.
                return model;
            }
            // Paged false makes the get-all handler return every matching account, enriched.
            var remoteAccounts = await this.HandleAsync(new AccountGetAllQuery
            {
                Ids = ids,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);
            model.RemoteAccounts = remoteAccounts.Items?.Select(a => AccountMapper.Map(a)).ToList();
            return model;
        }

        /// <summary>
        /// Resolves a referral code to a minimal id and name, but only for a professional account
        /// whose license status is set and not Inactive.
        /// </summary>
        public async Task<AccountReferralInfoModel> HandleAsync(AccountGetReferralInfoWithReferralCodeQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.ReferralCode, nameof(query.ReferralCode));
            var account = await this.HandleAsync(new AccountGetByReferralCodeQuery { ReferralCode = query.ReferralCode }, cancellationToken).ConfigureAwait(false);

            // A missing license counts as not professional.
            var isProfessional = account.License?.IsProfessional ?? false;
            var isLicenseOk = account.License?.Status != null && account.License.Status != AccountLicenseStatusEnum.Inactive;
            if (!isProfessional || !isLicenseOk)
            {
                // An ineligible account is reported the same way as an unknown code, so callers
                // cannot tell the two cases apart.
                throw new ObjectNotFoundException($"Referral code {query.ReferralCode} not found");
            }
            return new AccountReferralInfoModel
            {
                Id = account.Id,
                Name = account.Name,
            };
        }

        /// <summary>
        /// Lists the linked accounts this account could name as its referrer, newest link first.
        /// The list is empty once a referrer is set or when there are no remote accounts.
        /// </summary>
        public async Task<IEnumerable<AccountSummaryModel>> HandleAsync(AccountGetProReferredByOptionsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            var account = await this.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            if (account.ProReferredBy != null)
            {
                return new List<AccountSummaryModel>();
            }

            if (account.RemoteAccounts == null || !account.RemoteAccounts.Any())
            {
                return new List<AccountSummaryModel>();
            }

            var proReferredByOptions = new List<AccountSummaryModel>();
            // Ordered by link Date descending so the most recent eligible link comes first.
            var remoteAccounts = account.RemoteAccounts.OrderByDescending(a => a.Date);
            foreach (var remoteAccount in remoteAccounts)
            {
                if (remoteAccount.Archived)
                {
                    continue;
                }

                // One by-id load per non-archived remote account; each load throws if that account
                // cannot be found.
                var eligibleAccount = await this.HandleAsync(new AccountGetByIdQuery
                {
                    Id = remoteAccount.Id
                }, cancellationToken).ConfigureAwait(false);

                // Same eligibility test as the referral info handler: professional, with a license
                // status present and not Inactive.
                var isProfessional = eligibleAccount.License?.IsProfessional == true;
                var isLicenseOk = eligibleAccount.License?.Status != null && eligibleAccount.License.Status != AccountLicenseStatusEnum.Inactive;
                if (!isProfessional || !isLicenseOk)
                {
                    continue;
                }

                proReferredByOptions.Add(AccountMapper.Map(eligibleAccount));
            }

            return proReferredByOptions;
        }

        /// <summary>
        /// Picks the newest non-archived, professional, active remote account using the
        /// referrer-option rules. Returns null when the account already has a referrer or none
        /// qualify.
        /// </summary>
        private async Task<AccountModel> GetDefaultRemoteAccountAsync(AccountModel account, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (account.ProReferredBy != null)
            {
                return null;
            }

            if (account.RemoteAccounts == null || !account.RemoteAccounts.Any())
            {
                return null;
            }

            var remoteAccounts = account.RemoteAccounts.OrderByDescending(a => a.Date);
            foreach (var remoteAccount in remoteAccounts)
            {
                if (remoteAccount.Archived)
                {
                    continue;
                }

                var remote = await this.HandleAsync(new AccountGetByIdQuery
                {
                    Id = remoteAccount.Id
                }, cancellationToken).ConfigureAwait(false);

                var isProfessional = remote.License?.IsProfessional == true;
                var isLicenseOk = remote.License?.Status != null && remote.License.Status != AccountLicenseStatusEnum.Inactive;
                if (!isProfessional || !isLicenseOk)
                {
                    continue;
                }

                // Returns at the first match, so older remote accounts are never loaded.
                return remote;
            }

            return null;
        }

        /// <summary>
        /// Chooses the default distributor for the Compass upgrade: the account's own Compass
        /// distributor, else that of its default remote account, else null.
        /// </summary>
        private async Task<string> GetCompassProUpgradeDefaultDistributorIdAsync(string accountId, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            var account = await this.HandleAsync(new AccountGetByIdQuery
            {
                Id = accountId
            }, cancellationToken).ConfigureAwait(false);

            // The account's own choice wins even when eligible remote accounts exist.
            if (account?.Settings?.Compass?.DistributorId != null)
            {
                return account.Settings.Compass.DistributorId;
            }

            // Reached only without an own Compass distributor; this may load several remote
            // accounts before finding one.
            var remoteAccount = await this.GetDefaultRemoteAccountAsync(account, cancellationToken).ConfigureAwait(false);
            if (remoteAccount != null)
            {
                if (remoteAccount?.Settings?.Compass?.DistributorId != null)
                {
                    return remoteAccount.Settings.Compass.DistributorId;
                }
            }

            return null;
        }

        /// <summary>
        /// Combines the default distributor id with all published distributor summaries; the
        /// default need not appear in that list, since no merge is done here.
        /// </summary>
        public async Task<AccountCompassProUpgradeDistributorsModel> HandleAsync(AccountGetCompassProUpgradeDistributorsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var model = new AccountCompassProUpgradeDistributorsModel();
            model.DefaultDistributorId = await this.GetCompassProUpgradeDefaultDistributorIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
            model.Distributors = await this.GetAllPublishedDistributorSummariesAsync(query.Language, cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Lists programs the account can use through its add-ons, merged per program id so each id
        /// appears once.
        /// </summary>
        public async Task<IEnumerable<AccountAvailableProgramModel>> HandleAsync(AccountGetAvailableProgramsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var account = await this.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            var dictionary = new Dictionary<string, AccountAvailableProgramModel>();
            // With no add-ons the result is an empty list, even if the license has program ids.
            if (account.License?.Addons != null)
            {
                var accountPrograms = new Dictionary<string, ProgramModel>();

                if (account.License?.ProgramIds != null && account.License.ProgramIds.Any())
                {
                    // Program details are fetched once for all license program ids and keyed by id
                    // for the loop below.
                    accountPrograms = (await this.programQueryHandler.HandleAsync(new ProgramGetAllWithCacheQuery()
                    {
                        Ids = account.License.ProgramIds,
                        Language = query.Language
                    }).ConfigureAwait(false)).ToDictionary(p => p.Id);
                }

                foreach (var addon in account.License.Addons)
                {
                    if (addon.ProgramIds == null || !addon.ProgramIds.Any())
                    {
                        continue;
                    }

                    // The add-on id free marks its programs as allowed while the account is
                    // inactive.
                    var isFreeLicense = addon.Id == "free";

                    foreach (var programId in addon.ProgramIds)
                    {
                        // Flags are OR-combined across add-ons. Example: add-on free gives program
                        // x, and a professional add-on gives x and y. Then x ends with both flags
                        // true, and y with AllowedWhenInactive false and IsProfessional true.
                        if (dictionary.ContainsKey(programId))
                        {
                            if (addon.IsProfessional)
                            {
                                dictionary[programId].IsProfessional = true;
                            }
                            if (isFreeLicense)
                            {
                                dictionary[programId].AllowedWhenInactive = true;
                            }
                        }
                        else
                        {
                            // Every add-on program id must also be among the license program ids;
                            // otherwise the dictionary indexer throws KeyNotFoundException.
                            var program = accountPrograms[programId];
                            dictionary.Add(programId, new AccountAvailableProgramModel
                            {
                                Id = programId,
                                AllowedWhenInactive = isFreeLicense,
                                IsProfessional = addon.IsProfessional,
                                Name = program.Name,
                                Description = program.Description

                            });
                        }
                    }
                }
            }

            // An empty dictionary yields an empty list rather than null.
            if (!dictionary.Any())
            {
                return new List<AccountAvailableProgramModel>();
            }
            return dictionary.Values.ToList();
        }

        /// <summary>
        /// Loads accounts for a list of ids in chunks of 400, draining each chunk's pages of 1000;
        /// null or empty ids return an empty list without any call.
        /// </summary>
        private async Task<IEnumerable<AccountModel>> GetAllWithIdsAsync(IEnumerable<string> ids, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (ids == null || !ids.Any())
            {
                return new List<AccountModel>();
            }

            var idChunks = ids.ChunkBy(400);
            var children = new List<AccountModel>();
            foreach (var chunk in idChunks)
            {
                // The token restarts for each chunk because each chunk is a separate query.
                string continuationToken = null;
                while (true)
                {
                    var accountsPaged = await this.HandleAsync(new AccountGetAllQuery
                    {
                        Ids = chunk,
                        PageParameters = new PageParametersModel
                        {
                            MaxItemCount = 1000,
                            ContinuationToken = continuationToken
                        }
                    }, cancellationToken).ConfigureAwait(false);
                    if (accountsPaged.Items != null && accountsPaged.Items.Any())
                    {
                        children.AddRange(accountsPaged.Items);
                    }
                    if (accountsPaged.ContinuationToken == null)
                    {
                        break;
                    }
                    continuationToken = accountsPaged.ContinuationToken;
                }
            }
            return children;
        }

        /// <summary>
        /// Reads a referral bonus from transaction metadata. It returns null without metadata or
        /// without the account id key; the client id is optional and null when absent.
        /// </summary>
        private static AccountCreditTransactionReferralBonusModel GetReferralBonus(Dictionary<string, string> metadata)
        {
            if (metadata == null)
            {
                return null;
            }
            if (!metadata.ContainsKey("ReferralBonus.AccountId"))
            {
                return null;
            }
            return new AccountCreditTransactionReferralBonusModel
            {
                AccountId = metadata["ReferralBonus.AccountId"],
                ClientId = !metadata.ContainsKey("ReferralBonus.ClientId") ? null : metadata["ReferralBonus.ClientId"]
            };
        }

        /// <summary>
        /// Loads the enriched account and maps it to the summary shape.
        /// </summary>
        public async Task<AccountSummaryModel> HandleAsync(AccountGetSummaryQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var account = await this.HandleAsync(new AccountGetByIdQuery { Id = query.Id }).ConfigureAwait(false);
            return AccountMapper.Map(account);
        }

        /// <summary>
        /// Returns the summary of a linked account, but only if that id is in the parent account's
        /// remote account list.
        /// </summary>
        public async Task<AccountSummaryModel> HandleAsync(AccountGetRemoteAccountQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.RemoteAccountId, nameof(query.RemoteAccountId));

            var account = await this.HandleAsync(new AccountGetByIdQuery { Id = query.Id }).ConfigureAwait(false);

            // SingleOrDefault throws InvalidOperationException if the list holds that id more than
            // once.
            var remoteAccount = account.RemoteAccounts?.SingleOrDefault(a => a.Id == query.RemoteAccountId);
            if (remoteAccount == null)
            {
                throw new ObjectNotFoundException($"remote account {query.RemoteAccountId} not found in account {query.Id}");
            }

            // The linked account is loaded separately to get its full, enriched data rather than
            // the link entry.
            var remoteAccountDetails = await this.HandleAsync(new AccountGetByIdQuery { Id = query.RemoteAccountId }).ConfigureAwait(false);
            return AccountMapper.Map(remoteAccountDetails);
        }
    }
}

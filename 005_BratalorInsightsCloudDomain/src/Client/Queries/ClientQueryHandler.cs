/*
 * Answers read-only queries about clients: single lookups, filtered and paged lists, counts, Excel
 * export, email checks, and the data behind scan, questionnaire and program-run screens. Almost
 * every query starts from a client read through the client reader and is then enriched with
 * accounts, programs, program runs, questionnaire results or distributor products fetched from
 * other query handlers and readers. Many handlers call back into this class's own
 * ClientGetByIdQuery and ClientGetAllQuery handlers, so validation and the not-linked filter apply
 * to those inner calls too. Links between accounts are followed in both directions: a client in
 * another account points back to this account and client through its remote client account id and
 * remote client id. The flag the code names isPersonalClient (client id or parent id equal to "1")
 * decides which license addons, free programs and remote program runs a client sees.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Account;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using ZettaVision.CloudCore.Domain.Models;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    /// <summary>
    /// Holds only readonly collaborators set in the constructor, so no state is shared between
    /// calls and each query reads current data from the readers and handlers.
    /// </summary>
    public class ClientQueryHandler : IClientQueryHandler
    {
        private readonly IClientExcelWriter clientExcelWriter;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IQuestionnaireQueryHandler questionnaireQueryHandler;
        private readonly IQuestionnaireResultReader questionnaireResultReader;
        private readonly IProgramRunQueryHandler programRunQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        /// <summary>
        /// Only its DistributorId is read, in AddScanProductsAsync, to decide whether a methylation
        /// run's shopping list may be matched to the requested distributor.
        /// </summary>
        private readonly IDistributorJalrezaConfig distributorJalrezaConfig;
        private readonly ICompassProgramRunReader compassProgramRunReader;
        private readonly IMethylationProgramRunReader methylationProgramRunReader;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        /// <summary>
        /// Turns distributor products into display summaries for ClientScanProductsModel; it is the
        /// last step before a scan products entry is added.
        /// </summary>
        private readonly DistributorProductToDisplaySummaryConverter distributorProductToDisplaySummaryConverter;
        /// <summary>
        /// Applied to an account with the current UTC time in GetFreeProgramsIdsAsync, before the
        /// license addons are searched for the "free" addon.
        /// </summary>
        private readonly AccountPropertyCalculator accountPropertyCalculator;
        private readonly IClientReader clientReader;
        private readonly IAggregateEventReader aggregateEventReader;
        /// <summary>
        /// Only ClientTokenSalt is read from it, as the salt passed to ClientTokenCalculator.
        /// </summary>
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;

        /// <summary>
        /// Each dependency is stored as given; the constructor does no other work, so the handler
        /// can be built before any backing store is reachable.
        /// </summary>
        public ClientQueryHandler(IClientReader clientReader, 
            IAggregateEventReader aggregateEventReader,
            IClientExcelWriter clientExcelWriter, 
            IAccountQueryHandler accountQueryHandler, 
            IProgramQueryHandler programQueryHandler, 
            IQuestionnaireQueryHandler questionnaireQueryHandler, 
            IQuestionnaireResultReader questionnaireResultReader,
            IProgramRunQueryHandler programRunQueryHandler,
            IAccountReader accountReader,
            IAdministratorReader administratorReader,
            IDistributorJalrezaConfig distributorJalrezaConfig,
            ICompassProgramRunReader compassProgramRunReader,
            IMethylationProgramRunReader methylationProgramRunReader,
            IDistributorProductQueryHandler distributorProductQueryHandler, 
            DistributorProductToDisplaySummaryConverter distributorProductToDisplaySummaryConverter,
            AccountPropertyCalculator accountPropertyCalculator,
            ICustomerPortalConfiguration customerPortalConfiguration)
        {
            this.clientExcelWriter = clientExcelWriter;
            this.accountQueryHandler = accountQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.questionnaireQueryHandler = questionnaireQueryHandler;
            this.questionnaireResultReader = questionnaireResultReader;
            this.programRunQueryHandler = programRunQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.distributorJalrezaConfig = distributorJalrezaConfig;
            this.compassProgramRunReader = compassProgramRunReader;
            this.methylationProgramRunReader = methylationProgramRunReader;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.distributorProductToDisplaySummaryConverter = distributorProductToDisplaySummaryConverter;
            this.accountPropertyCalculator = accountPropertyCalculator;
            this.clientReader = clientReader;
            this.aggregateEventReader = aggregateEventReader;
            this.customerPortalConfiguration = customerPortalConfiguration;
        }

        /// <summary>
        /// Base lookup that most other handlers here reuse; both ids must pass the required-string
        /// validation before the reader is called, and a missing client is left to the reader to
        /// report.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await clientReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Finds the client in AccountId whose remote client link matches RemoteAccountId and
        /// RemoteId, reading one item per page and following continuation tokens until a match
        /// appears or the tokens run out; it then throws ObjectNotFoundException. Example: if the
        /// first page is empty but returns a token and the second page holds the match, two reads
        /// are made and the second page's item is returned.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientGetByRemoteClientQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            string continuationToken = null;
            while (true)
            {
                var queryForClients = new ClientGetAllQuery()
                {
                    AccountId = query.AccountId,
                    HasRemoteClient = true,
                    RemoteClientAccountId = query.RemoteAccountId,
                    RemoteClientId = query.RemoteId,
                    PageParameters = new PageParametersModel()
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1
                    }
                };

                var queryResult = await clientReader.HandleAsync(queryForClients, cancellationToken).ConfigureAwait(false);

                // The first item on any page wins; with MaxItemCount 1 that is the only item of
                // the page.
                if (queryResult?.Items != null && queryResult.Items.Any())
                {
                    return queryResult.Items.First();
                }

                // A null token means the reader has no further pages, so the search ends here
                // without a match.
                if (queryResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = queryResult.ContinuationToken;
            }

            // Callers that treat a missing link as normal catch this exception and skip the
            // account, as the linked-clients, remote-summary and history helpers below do.
            throw new ObjectNotFoundException($"Remote Client not found for account {query.AccountId} remote account {query.RemoteAccountId} remote client {query.RemoteId}");
        }

        /// <summary>
        /// Lists, for each non-archived remote account of this account, the client there that links
        /// back to this client. Only the flag the code names isPersonalClient (id or parent id "1")
        /// passes; every other client gets an empty list without any account reads.
        /// </summary>
        public async Task<IEnumerable<ClientLinkedClientModel>> HandleAsync(ClientGetLinkedClientsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            // No cancellation token is passed to this inner lookup, so it runs with the default
            // token.
            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = query.AccountId,
                Id = query.Id
            }).ConfigureAwait(false);

            if(client.Id != "1" && client.ParentId != "1")
            {
                return new List<ClientLinkedClientModel>();
            }

            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
            {
                Id = query.AccountId
            }).ConfigureAwait(false);

            // Archived remote accounts are dropped before any lookup; a null RemoteAccounts list
            // gives null here and is handled by the next check.
            var remoteAccounts = account.RemoteAccounts?.Where(r => !r.Archived).Select(r => r.Id).ToList();

            if (remoteAccounts == null || !remoteAccounts.Any())
            {
                // client not linked to remote accounts
                return new List<ClientLinkedClientModel>();
            }

            var linkedAccounts = await accountQueryHandler.HandleAsync(new AccountGetAllQuery()
            {
                Ids = remoteAccounts,
                Paged = false,
            }, cancellationToken).ConfigureAwait(false);

            if (linkedAccounts.Items == null || !linkedAccounts.Items.Any())
            {
                // remote accounts not found
                return new List<ClientLinkedClientModel>();
            }

            // The id list is rebuilt from the accounts actually returned, so every id in the loop
            // below has an entry in the dictionary and the indexer cannot miss.
            remoteAccounts = linkedAccounts.Items.Select(a => a.Id).ToList();

            // ToDictionary throws if the account query returned two accounts with the same id.
            var fullLinkedAccountDictionary = linkedAccounts.Items.ToDictionary(a => a.Id, a => a);

            var linkedClientModels = new List<ClientLinkedClientModel>();

            foreach (var remoteAccountId in remoteAccounts)
            {
                var fullLinkedAccount = fullLinkedAccountDictionary[remoteAccountId];

                ClientModel linkedClient;
                try
                {
                    // The direction is reversed: the search runs inside the remote account,
                    // looking for a client whose remote link points to this account and this
                    // client.
                    linkedClient = await HandleAsync(new ClientGetByRemoteClientQuery()
                    {
                        AccountId = remoteAccountId,
                        RemoteAccountId = query.AccountId,
                        RemoteId = query.Id
                    }).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // silently continue if not found, this is a possible scenario
                    continue;
                }

                // Only the linked client's id is kept; the account part comes from the full
                // account record mapped with AccountMapper.
                var linkedClientModel = new ClientLinkedClientModel
                {
                    Id = linkedClient.Id,
                    Account = AccountMapper.Map(fullLinkedAccount),
                };

                linkedClientModels.Add(linkedClientModel);
            }

            return linkedClientModels;
        }

        /// <summary>
        /// Adds the parent's name and contact info and the referring client's name to a client;
        /// each related client is a separate ClientGetByIdQuery in the same account, so a dangling
        /// parent or referral id makes the whole call fail.
        /// </summary>
        public async Task<ClientWithDetailsModel> HandleAsync(ClientGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            var model = new ClientWithDetailsModel()
            {
                Client = client
            };

            if (client.ParentId != null)
            {
                var parent = await HandleAsync(new ClientGetByIdQuery()
                {
                    AccountId = query.AccountId,
                    Id = client.ParentId
                }, cancellationToken).ConfigureAwait(false);

                // PersonInfo is read without a null check here, unlike the list version of this
                // query, which uses PersonInfo?.Name.
                model.ParentName = parent.PersonInfo.Name;
                model.ParentContactInfo = parent.ContactInfo;
            }

            if(client.ReferredByClientId != null)
            {
                var referredBy = await HandleAsync(new ClientGetByIdQuery()
                {
                    AccountId = query.AccountId,
                    Id = client.ReferredByClientId
                }, cancellationToken).ConfigureAwait(false);

                model.ReferredByClientName = referredBy.PersonInfo.Name;
            }

            return model;
        }

        /// <summary>
        /// Adds details of the client's remote counterpart: the remote account summary and the
        /// remote client's id and name. When either half of the RemoteClient link is empty, the
        /// model is returned with only Client set.
        /// </summary>
        public async Task<ClientWithRemoteDetailsModel> HandleAsync(ClientGetByIdWithRemoteDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = query.AccountId,
                Id = query.Id,
            }, cancellationToken)
            .ConfigureAwait(false);

            var model = new ClientWithRemoteDetailsModel
            {
                Client = client
            };

            if (string.IsNullOrEmpty(client.RemoteClient?.AccountId) || string.IsNullOrEmpty(client.RemoteClient?.Id))
            {
                return model;
            }

            // Both remote reads run without the caller's cancellation token.
            var remoteAccount = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = client.RemoteClient.AccountId
            }).ConfigureAwait(false);

            var remoteClient = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = client.RemoteClient.AccountId,
                Id = client.RemoteClient.Id
            }).ConfigureAwait(false);

            model.RemoteAccount = new ClientRemoteAccountDetailsModel
            {
                Id = remoteAccount.Id,
                Name = remoteAccount.Name,
                ShowProfessionalProducts = remoteAccount.ShowProfessionalProducts,

                HasProfessionalLicense = remoteAccount.License?.IsProfessional ?? false,
                ETag = remoteAccount.ETag,
                CreatedDate = remoteAccount.AggregateInfo.CreatedDate,

                RemoteAccount = remoteAccount?.RemoteAccounts?.SingleOrDefault(a => a.Id == query.AccountId)
            };

            model.RemoteClient = new ClientRemoteClientDetailsModel
            {
                AccountId = remoteClient.AccountId,
                Id = remoteClient.Id,
                Name = remoteClient.PersonInfo.Name
            };

            return model;
        }

        /// <summary>
        /// Runs the wrapped ClientGetAllQuery, then fetches every parent and referring client of
        /// the page in one batched lookup instead of one read per client, and joins names and
        /// contact info in memory.
        /// </summary>
        public async Task<PagedResult<ClientWithDetailsModel>> HandleAsync(ClientGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            // Despite its name, the set holds client ids: parent ids and referring client ids
            // share one set, so a client that is both a parent and a referrer is fetched once.
            var accountIdHashSet = new HashSet<string>();

            var parentIds = result?.Items?
                .Where(c => c.ParentId != null)
                .Select(c => c.ParentId)
                .Distinct()
                .ToList();

            var referredByClientIds = result?.Items?
                .Where(c => c.ReferredByClientId != null)
                .Select(c => c.ReferredByClientId)
                .Distinct()
                .ToList();

            if (parentIds != null && parentIds.Any())
            {
                accountIdHashSet.UnionWith(parentIds);
            }

            if (referredByClientIds != null && referredByClientIds.Any())
            {
                accountIdHashSet.UnionWith(referredByClientIds);
            }

            // The lookup happens before the empty-page check; for an empty page the id set is
            // empty, GetAllWithIdsAsync returns null and the dictionary falls back to empty.
            var parentOrReferredByClients = await GetAllWithIdsAsync(query.Query.AccountId, accountIdHashSet, cancellationToken).ConfigureAwait(false);

            var parentOrReferredByClientDictonary = parentOrReferredByClients?.ToDictionary(p => p.Id, a => a) ?? new Dictionary<string, ClientModel>();

            // An empty page keeps the continuation token, so callers paging through results with
            // GetAllWithDetailsAsync can still move on to the next page.
            if (result?.Items == null || !result.Items.Any())
            {
                return new PagedResult<ClientWithDetailsModel>()
                {
                    Items = new List<ClientWithDetailsModel>(),
                    ContinuationToken = result.ContinuationToken
                };
            }

            var accountsWithDetails = new List<ClientWithDetailsModel>();

            foreach (var client in result.Items)
            {
                var accountWithDetails = new ClientWithDetailsModel()
                {
                    Client = client
                };

                // A parent or referrer missing from the batch leaves the name fields unset instead
                // of failing, unlike the single-client handler.
                if (client.ParentId != null && parentOrReferredByClientDictonary.ContainsKey(client.ParentId))
                {
                    accountWithDetails.ParentName = parentOrReferredByClientDictonary[client.ParentId].PersonInfo?.Name;
                    accountWithDetails.ParentContactInfo = parentOrReferredByClientDictonary[client.ParentId].ContactInfo;
                }

                if (client.ReferredByClientId != null && parentOrReferredByClientDictonary.ContainsKey(client.ReferredByClientId))
                {
                    accountWithDetails.ReferredByClientName = parentOrReferredByClientDictonary[client.ReferredByClientId].PersonInfo?.Name;
                }

                accountsWithDetails.Add(accountWithDetails);
            }


            return new PagedResult<ClientWithDetailsModel>()
            {
                Items = accountsWithDetails,
                ContinuationToken = result.ContinuationToken
            };
        }

        /// <summary>
        /// Returns clients for an account either as one reader page (Paged) or as everything,
        /// gathered by GetAllAsync in chunks and pages; the non-paged result always has a null
        /// token. Afterwards, when NotLinkedWithAccountId is set, clients already linked from that
        /// account are removed.
        /// </summary>
        public async Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default)
        {
            PagedResult<ClientModel> result;
            if (query.Paged)
            {
                result = await clientReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // GetAllAsync calls this handler again with Paged forced to true, so the reader
                // branch above serves each inner page and this branch does not recurse further.
                var getAllClients = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
                result = new PagedResult<ClientModel>()
                {
                    ContinuationToken = null,
                    Items = getAllClients
                };
            }

            // processing not linked
            if (result?.Items != null && result.Items.Any() && !string.IsNullOrEmpty(query.NotLinkedWithAccountId))
            {
                // The arguments are swapped on purpose: clients are searched in the
                // NotLinkedWithAccountId account whose remote link points to this account, and
                // their remote client ids are ids of clients here. Example: account A has a1, a2,
                // a3; account B has b1 linked to {A, a2}; querying A with NotLinkedWithAccountId B
                // returns a1 and a3.
                var clientIdsLinkedToAccount = await GetClientIdsLinkedToAccount(query.NotLinkedWithAccountId, query.AccountId, cancellationToken).ConfigureAwait(false);
                if (clientIdsLinkedToAccount == null || !clientIdsLinkedToAccount.Any())
                {
                    // no need to perform more work
                    return result;
                }

                var clientIdsLinkedToAccountHashSet = new HashSet<string>(clientIdsLinkedToAccount);

                // Filtering runs after paging, so a page can hold fewer items than MaxItemCount
                // while its continuation token is kept.
                result.Items = result.Items.Where(c => !clientIdsLinkedToAccountHashSet.Contains(c.Id)).ToList();
            }
            return result;
        }

        /// <summary>
        /// Delegates event paging to the aggregate event reader, passing a delegate that reads this
        /// client by id together with the query, the order flag and the page parameters.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(ClientGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            return await aggregateEventReader.GetAllAsync(() =>
            {
                // The delegate calls the client reader directly rather than this class's
                // ClientGetByIdQuery handler, so the required-string validation there is not
                // applied.
                return clientReader.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = query.AccountId,
                    Id = query.Id
                }, cancellationToken);
            }, query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds on the plain events query and then adds account and administrator details through
        /// AggregateEventReaderExtensions.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ClientGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, result, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Counts all matching clients by paging through the reader and adding each page's Count;
        /// for example pages reporting 1000, 1000 and 37 give 2037. The wrapped query's
        /// PageParameters are overwritten on every pass, so the caller's query object is changed.
        /// </summary>
        public async Task<long> HandleAsync(ClientGetCountQuery query, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            long count = 0;
            while (true)
            {
                query.Query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken
                };

                // The whole count query, not only the wrapped query, is passed to the reader,
                // which reads the page parameters set just above.
                var result = await clientReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                count += result.Count;

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            return count;
        }

        /// <summary>
        /// Loads every matching client with details, in pages of up to 1000, before the Excel
        /// writer turns the full list into file bytes.
        /// </summary>
        public async Task<byte[]> HandleAsync(ClientGetExcelFileQuery query, CancellationToken cancellationToken = default)
        {
            var result = await GetAllWithDetailsAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return clientExcelWriter.GetFileAsBytes(result);
        }

        /// <summary>
        /// Finds the single client with a given email in an account; the email is normalized and
        /// validated first and that normalized form is what the reader searches for.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientGetByEmailQuery query, CancellationToken cancellationToken = default)
        {
            var email = EmailValidator.NormalizeAndValidate(query.Email, nameof(query.Email));

            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            var result = await clientReader.HandleAsync(new ClientGetAllQuery()
            {
                AccountId = query.AccountId,
                Email = email,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            if (result?.Items == null || !result.Items.Any())
            {
                // The message shows the email as supplied by the caller, not the normalized form
                // used in the search.
                throw new ObjectNotFoundException($"Client with account id {query.AccountId} and email {query.Email} not found");
            }

            // Two or more clients with the same email are reported with the same exception type as
            // no match, so callers cannot fetch an arbitrary one of them.
            if (result.Items.Count() != 1)
            {
                throw new ObjectNotFoundException($"Client with account id {query.AccountId} and email {query.Email} not found. More than one match.");
            }

            return result.Items.Single();
        }

        /// <summary>
        /// Reports whether no client in the account already uses the normalized email; the model
        /// returns that normalized email so callers see the exact value that was checked.
        /// </summary>
        public async Task<ClientEmailAvailableModel> HandleAsync(ClientGetEmailAvailableQuery query, CancellationToken cancellationToken = default)
        {
            var email = EmailValidator.NormalizeAndValidate(query.Email, nameof(query.Email));
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            var result = await clientReader.HandleAsync(new ClientGetAllQuery()
            {
                AccountId = query.AccountId,
                Email = email,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            return new ClientEmailAvailableModel
            {
                Email = email,
                Available = result.Items == null || !result.Items.Any()
            };
        }

        /// <summary>
        /// Collects the program ids granted by the account's license addons, deduplicated and
        /// sorted. Clients flagged as personal get the programs of every addon; all others get only
        /// those of addons marked IsProfessional. Example: addons X [p2, p1] and professional Y
        /// [p1, p3] give [p1, p2, p3] for a personal client and [p1, p3] otherwise.
        /// </summary>
        public async Task<IEnumerable<string>> GetAvailableProgramsIdsAsync(string accountId, string clientId, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(accountId, nameof(clientId));

            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
            {
                Id = accountId
            }, cancellationToken).ConfigureAwait(false);

            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = accountId,
                Id = clientId
            }, cancellationToken).ConfigureAwait(false);

            // The same personal test as elsewhere, but against the passed id rather than the
            // loaded client's id.
            var isPersonalClient = clientId == "1" || client.ParentId == "1";

            var programIdHashSet = new HashSet<string>();

            // Addons with a null or empty ProgramIds list are skipped before SelectMany, so they
            // add nothing.
            programIdHashSet.UnionWith(isPersonalClient ?
                account.License.Addons.Where(a => a.ProgramIds != null && a.ProgramIds.Any()).SelectMany(a => a.ProgramIds) :
                account.License.Addons.Where(a => a.IsProfessional).Where(a => a.ProgramIds != null && a.ProgramIds.Any()).SelectMany(a => a.ProgramIds));

            return programIdHashSet.OrderBy(p => p).ToList();
        }

        /// <summary>
        /// Turns the available program ids into program models through the cached program query;
        /// with no ids the program handler is not called at all.
        /// </summary>
        public async Task<IEnumerable<ProgramModel>> HandleAsync(ClientGetAvailableProgramsQuery query, CancellationToken cancellationToken = default)
        {
            var programIds = await GetAvailableProgramsIdsAsync(query.AccountId, query.Id, cancellationToken).ConfigureAwait(false);

            if (!programIds.Any())
            {
                return new List<ProgramModel>();
            }


            var programs = await programQueryHandler.HandleAsync(new ProgramGetAllWithCacheQuery()
            {
                Ids = programIds,
                Language = query.Language
            }, cancellationToken).ConfigureAwait(false);

            return programs;
        }

        /// <summary>
        /// Builds the quick-start list for a scan screen: recent program runs, one per program,
        /// plus the programs to offer. The excluded program never appears in either, and the shared
        /// programIds set keeps the first (newest) run per program across all sources.
        /// </summary>
        public async Task<ClientScanShortcutsModel> HandleAsync(ClientGetScanShortcutsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.ExcludedProgramId, nameof(query.ExcludedProgramId));

            // A single cutoff 24 hours before the current UTC time is used for every last-day
            // query in this call.
            var now = DateTime.UtcNow;
            var aDayAgo = now.AddDays(-1);

            var programRuns = new List<ProgramRunModel>();
            var programIds = new HashSet<string>();

            // In remote mode pending remote runs come first and the license-based programs are not
            // added; in local mode the client's available programs are added after the recent
            // runs.
            if (query.Remote)
            {
                // get active remote program runs
                var allReceivedRemoteProgramRuns = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery
                {
                    Paged = true,
                    AccountId = query.AccountId,
                    ClientId = query.Id,
                    Archived = false,
                    HasStartDate = false,
                    Remote = true
                }, cancellationToken).ConfigureAwait(false);

                if (allReceivedRemoteProgramRuns.Items != null && allReceivedRemoteProgramRuns.Items.Any())
                {
                    // Pending invites have no start date, so they are ordered by creation date,
                    // newest first, before the one-per-program filter picks the first of each
                    // program.
                    var allReceivedRemoteProgramRunsSorted = allReceivedRemoteProgramRuns.Items
                        .OrderByDescending(p => p.AggregateInfo.CreatedDate)
                        .ToList();

                    foreach (var programRun in allReceivedRemoteProgramRunsSorted)
                    {
                        if (programIds.Contains(programRun.ProgramId) || programRun.ProgramId == query.ExcludedProgramId)
                        {
                            continue;
                        }

                        programRuns.Add(programRun);
                        programIds.Add(programRun.ProgramId);
                    }
                }

                // get local program runs started in the last 24 hours
                var localProgramRunsFromLastDay = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
                {
                    Paged = false,
                    AccountId = query.AccountId,
                    ClientId = query.Id,
                    Archived = false,
                    HasStartDate = true,
                    SortBy = ProgramRunSortByEnum.StartDate,
                    StartedOnOrAfter = aDayAgo
                }, cancellationToken).ConfigureAwait(false);

                if (localProgramRunsFromLastDay.Items != null && localProgramRunsFromLastDay.Items.Any())
                {
                    // Sorted again in memory by start date, newest first, so the first run seen
                    // per program is its most recent. Example: p1 at 10:00, p2 at 09:00, p1 at
                    // 08:00 with p2 excluded keeps only p1 at 10:00.
                    var programRunsSorted = localProgramRunsFromLastDay.Items.OrderByDescending(p => p.StartDate).ToList();

                    foreach (var programRun in programRunsSorted)
                    {
                        if (programIds.Contains(programRun.ProgramId) || programRun.ProgramId == query.ExcludedProgramId)
                        {
                            continue;
                        }

                        programRuns.Add(programRun);
                        programIds.Add(programRun.ProgramId);
                    }
                }
            }
            else
            {
                // get local program runs started in the last 24 hours
                var localProgramRunsFromLastDay = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
                {
                    Paged = false,
                    AccountId = query.AccountId,
                    ClientId = query.Id,
                    Archived = false,
                    HasStartDate = true,
                    SortBy = ProgramRunSortByEnum.StartDate,
                    StartedOnOrAfter = aDayAgo
                }, cancellationToken).ConfigureAwait(false);

                if (localProgramRunsFromLastDay.Items?.Any() == true)
                {
                    var programRunsSorted = localProgramRunsFromLastDay.Items.OrderByDescending(p => p.StartDate).ToList();

                    foreach (var programRun in programRunsSorted)
                    {
                        if (programIds.Contains(programRun.ProgramId) || programRun.ProgramId == query.ExcludedProgramId)
                        {
                            continue;
                        }

                        programRuns.Add(programRun);
                        programIds.Add(programRun.ProgramId);
                    }
                }

                // add the programs available to the client
                var availableProgramIds = await GetAvailableProgramsIdsAsync(query.AccountId, query.Id, cancellationToken).ConfigureAwait(false);

                // Available program ids come from GetAvailableProgramsIdsAsync and are added to
                // programIds without runs, so they show up only in model.Programs.
                if (availableProgramIds?.Any() == true)
                {
                    // remove the excluded one
                    if (availableProgramIds.Contains(query.ExcludedProgramId))
                    {
                        // A new list without the excluded id replaces the original, so the
                        // emptiness check that follows sees the filtered ids.
                        availableProgramIds = availableProgramIds.Where(i => i != query.ExcludedProgramId).ToList();
                    }

                    if (availableProgramIds.Any())
                    {
                        var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
                        {
                            Id = query.AccountId,
                        }).ConfigureAwait(false);

                        // With an inactive license only programs that are both available and
                        // listed by the free addon are offered. Example: available [p1, p2, p3]
                        // and free [p2, p4] add only p2; with no free programs nothing is added.
                        if (account.License.Status == AccountLicenseStatusEnum.Inactive)
                        {
                            // licence is inactive

                            var freeProgramIds = await GetFreeProgramsIdsAsync(query.AccountId, query.Id, cancellationToken).ConfigureAwait(false);

                            if (freeProgramIds != null && freeProgramIds.Any())
                            {
                                var freeProgramIdHashSet = new HashSet<string>(freeProgramIds);
                                freeProgramIdHashSet.IntersectWith(availableProgramIds);
                                programIds.UnionWith(freeProgramIdHashSet);
                            }
                        }
                        else
                        {
                            programIds.UnionWith(availableProgramIds);
                        }
                    }
                }
            }

            // An empty run list is sent as null rather than an empty collection, and Programs
            // stays unset when programIds is empty.
            var model = new ClientScanShortcutsModel
            {
                ProgramRuns = programRuns.Any() ? programRuns : null,
            };

            if (programIds.Any())
            {
                model.Programs = await programQueryHandler.HandleAsync(new ProgramGetAllWithCacheQuery()
                {
                    Ids = programIds,
                    Language = query.Language
                }, cancellationToken).ConfigureAwait(false);
            }

            return model;
        }

        /// <summary>
        /// Builds product suggestions from the client's runs started in the last 24 hours, newest
        /// first, keeping at most one entry per program and skipping the excluded program. Both
        /// branches run the same steps; only the remote one asks the reader for start-date sorting,
        /// and both sort again in memory.
        /// </summary>
        public async Task<IEnumerable<ClientScanProductsModel>> HandleAsync(ClientGetScanProductsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.ExcludedProgramId, nameof(query.ExcludedProgramId));
            RequiredStringValidator.Validate(query.DistributorId, nameof(query.DistributorId));

            var oneDayAgo = DateTime.UtcNow.AddDays(-1);

            var products = new List<ClientScanProductsModel>();

            if (query.Remote)
            {
                var localProgramRunsFromLastDay = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
                {
                    Paged = false,
                    AccountId = query.AccountId,
                    ClientId = query.Id,
                    Archived = false,
                    HasStartDate = true,
                    SortBy = ProgramRunSortByEnum.StartDate,
                    StartedOnOrAfter = oneDayAgo
                }, cancellationToken).ConfigureAwait(false);

                if (localProgramRunsFromLastDay.Items != null && localProgramRunsFromLastDay.Items.Any())
                {
                    var programRunsSorted = localProgramRunsFromLastDay.Items.OrderByDescending(p => p.StartDate).ToList();

                    foreach (var programRun in programRunsSorted)
                    {
                        // The check looks at products already added, not at runs tried, so when
                        // AddScanProductsAsync adds nothing for a run, an older run of the same
                        // program is tried next.
                        if (products.Any(s => s.Program.Id == programRun.ProgramId) || programRun.ProgramId == query.ExcludedProgramId)
                        {
                            continue;
                        }
                        await AddScanProductsAsync(products, programRun, query.DistributorId, query.Language).ConfigureAwait(false);
                    }
                }
            }
            else
            {
                var localProgramRunsFromLastDay = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
                {
                    Paged = false,
                    AccountId = query.AccountId,
                    ClientId = query.Id,
                    Archived = false,
                    HasStartDate = true,
                    StartedOnOrAfter = oneDayAgo
                }, cancellationToken).ConfigureAwait(false);

                if (localProgramRunsFromLastDay.Items != null && localProgramRunsFromLastDay.Items.Any())
                {
                    var programRunsSorted = localProgramRunsFromLastDay.Items.OrderByDescending(p => p.StartDate).ToList();

                    foreach (var programRun in programRunsSorted)
                    {
                        if (products.Any(s => s.Program.Id == programRun.ProgramId) || programRun.ProgramId == query.ExcludedProgramId)
                        {
                            continue;
                        }
                        await AddScanProductsAsync(products, programRun, query.DistributorId, query.Language).ConfigureAwait(false);
                    }
                }
            }

            return products;
        }

        /// <summary>
        /// Assembles the client's scans page: received and sent invites, run history, available
        /// programs with their last run and free flag, remote accounts and the program models for
        /// all of them. The order matters: ProgramRunHistory must be set before AvailablePrograms,
        /// whose last runs are read from it, and GetProgramsAsync runs last because it reads all
        /// four lists.
        /// </summary>
        public async Task<ClientScansPageModel> HandleAsync(ClientGetScansPageQuery query, CancellationToken cancellationToken = default)
        {
            var model = new ClientScansPageModel();

            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
            {
                Id = query.AccountId,
            }, cancellationToken).ConfigureAwait(false);

            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = account.Id,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            var isPersonalClient = client.Id == "1" || (client.ParentId != null && client.ParentId == "1");

            // All remote account ids are used, including archived ones, unlike the linked-clients
            // handler, which drops archived accounts.
            var remoteAccountIds = account.RemoteAccounts?.Select(a => a.Id).ToList();

            var availableProgramIds = await GetAvailableProgramsIdsAsync(query.AccountId, query.Id, cancellationToken).ConfigureAwait(false);

            // Free program ids are null for clients not flagged as personal or when the account
            // has no "free" addon, which leaves AllowedWhenInactive false for every program.
            var freeProgramIds = await GetFreeProgramsIdsAsync(query.AccountId, query.Id, cancellationToken).ConfigureAwait(false);

            var freeProgramIdHashSet = new HashSet<string>();

            if (freeProgramIds != null && freeProgramIds.Any())
            {
                freeProgramIdHashSet.UnionWith(freeProgramIds);
            }

            model.ReceivedInvites = await GetReceivedPendingRemoteProgramRunsAsync(
                isPersonalClient,
                remoteAccountIds,
                query.AccountId,
                query.Id,
                cancellationToken).ConfigureAwait(false);

            model.SentInvites = await GetSentPendingRemoteProgramRunsAsync(
                isPersonalClient,
                query.AccountId,
                query.Id,
                cancellationToken).ConfigureAwait(false);

            model.ProgramRunHistory = await GetProgramRunHistoryAsync(
                isPersonalClient,
                remoteAccountIds,
                query.AccountId,
                query.Id,
                cancellationToken).ConfigureAwait(false);

            if (availableProgramIds == null || !availableProgramIds.Any())
            {
                // Null rather than an empty list marks that the license grants no programs to this
                // client.
                model.AvailablePrograms = null;
            }
            else
            {
                var availablePrograms = new List<ClientScansPageAvailableProgramModel>();
                foreach (var availableProgramId in availableProgramIds)
                {
                    var availableProgram = new ClientScansPageAvailableProgramModel()
                    {
                        Id = availableProgramId,
                        LastProgramRun = GetLastProgramRun(availableProgramId, model.ProgramRunHistory),
                        AllowedWhenInactive = freeProgramIdHashSet.Contains(availableProgramId)
                    };

                    availablePrograms.Add(availableProgram);
                }
                model.AvailablePrograms = availablePrograms;
            }

            model.RemoteAccounts = await GetRemoteAccountsAsync(remoteAccountIds, cancellationToken).ConfigureAwait(false);

            model.Programs = await GetProgramsAsync(model, query.Language, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Lists the questionnaires referenced by the client's available programs, with the
        /// creation date of the client's existing result for each and whether it stays allowed when
        /// the license is inactive, which is true only for questionnaires of free programs.
        /// </summary>
        public async Task<IEnumerable<ClientAvailableQuestionnaireModel>> HandleAsync(ClientGetAvailableQuestionnairesQuery query, CancellationToken cancellationToken = default)
        {
            // No language is passed here; only program ids and questionnaire ids are used from
            // these programs, and names come from the questionnaire query below.
            var programs = await HandleAsync(new ClientGetAvailableProgramsQuery()
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken)
            .ConfigureAwait(false);

            if (programs == null || !programs.Any())
            {
                return new List<ClientAvailableQuestionnaireModel>();
            }

            var freeProgramIds = await GetFreeProgramsIdsAsync(query.AccountId, query.Id, cancellationToken).ConfigureAwait(false);

            var freeProgramIdHashSet = new HashSet<string>();

            if (freeProgramIds != null && freeProgramIds.Any())
            {
                freeProgramIdHashSet.UnionWith(freeProgramIds);
            }

            // A questionnaire shared by several programs appears once, because the ids are
            // gathered into a set.
            var questionnaireIdHashSet = new HashSet<string>(programs.Where(p => p.QuestionnaireIds != null).SelectMany(p => p.QuestionnaireIds));

            var freeQuestionnaireIdHashSet = new HashSet<string>();

            if (freeProgramIdHashSet.Any())
            {
                freeQuestionnaireIdHashSet.UnionWith(
                    programs
                    .Where(p => freeProgramIdHashSet.Contains(p.Id))
                    .Where(p => p.QuestionnaireIds != null)
                    .SelectMany(p => p.QuestionnaireIds)
                    );
            }

            if (!questionnaireIdHashSet.Any())
            {
                return new List<ClientAvailableQuestionnaireModel>();
            }

            var questionnairesResult = await questionnaireQueryHandler.HandleAsync(new QuestionnaireGetAllQuery()
            {
                Ids = questionnaireIdHashSet,
                Language = query.Language
            }, cancellationToken).ConfigureAwait(false);

            // Items is read without a null check, so this assumes the questionnaire handler always
            // returns a list.
            if (!questionnairesResult.Items.Any())
            {
                return new List<ClientAvailableQuestionnaireModel>();
            }

            var result = new List<ClientAvailableQuestionnaireModel>();

            foreach (var questionnaire in questionnairesResult.Items)
            {
                DateTime? questionnaireResultCreateDate = null;

                try
                {
                    // get questionnaire result if one exist
                    var questionnaireResult = await questionnaireResultReader.HandleAsync(new QuestionnaireResult.Queries.QuestionnaireResultGetByIdQuery()
                    {
                        AccountId = query.AccountId,
                        ClientId = query.Id,
                        Id = questionnaire.Id
                    }, cancellationToken).ConfigureAwait(false);

                    questionnaireResultCreateDate = questionnaireResult.AggregateInfo.CreatedDate;
                }
                catch (ObjectNotFoundException)
                {
                    // do nothing
                }

                result.Add(new ClientAvailableQuestionnaireModel
                {
                    Id = questionnaire.Id,
                    Name = questionnaire.Name,
                    Description = questionnaire.Description,
                    ResultCreateDate = questionnaireResultCreateDate,
                    AllowedWhenInactive = freeQuestionnaireIdHashSet.Contains(questionnaire.Id)
                });
            }

            return result;
        }

        /// <summary>
        /// Derives the client's token from the account id and client id of the loaded client plus
        /// the configured salt; loading the client first means a token is only produced for a
        /// client the lookup finds.
        /// </summary>
        public async Task<ClientClientTokenModel> HandleAsync(ClientGetClientTokenQuery query, CancellationToken cancellationToken = default)
        {
            var model = new ClientClientTokenModel();

            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            model.ClientToken = ClientTokenCalculator.Calculate(client.AccountId, client.Id, customerPortalConfiguration.ClientTokenSalt);

            return model;
        }

        /// <summary>
        /// Returns received pending remote runs grouped per remote account; an empty list replaces
        /// the helper's null so callers always get a collection.
        /// </summary>
        public async Task<IEnumerable<AccountSummaryWithProgramRunsModel>> HandleAsync(ClientGetReceivedPendingRemoteProgramRunsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
            {
                Id = query.AccountId,
            }, cancellationToken).ConfigureAwait(false);

            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = account.Id,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            // The parent null check adds nothing to the comparison with "1" but gives the same
            // result as the personal test in GetAvailableProgramsIdsAsync for a loaded client.
            var isPersonalClient = client.Id == "1" || (client.ParentId != null && client.ParentId == "1");

            var remoteAccountIds = account.RemoteAccounts?.Select(a => a.Id).ToList();

            var summaries = await GetReceivedPendingRemoteProgramRunsWithAccountSummariesAsync(
                isPersonalClient,
                remoteAccountIds,
                query.AccountId,
                query.Id,
                query.Language,
                cancellationToken).ConfigureAwait(false);

            if (summaries == null || !summaries.Any())
            {
                return new List<AccountSummaryWithProgramRunsModel>();
            }

            return summaries;
        }

        /// <summary>
        /// Returns remote runs this client has sent that are not started yet, each paired with its
        /// program's name and description; clients flagged as personal always get an empty list.
        /// </summary>
        public async Task<IEnumerable<ProgramRunWithProgramNameModel>> HandleAsync(ClientGetSentPendingRemoteProgramRunsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
            {
                Id = query.AccountId,
            }, cancellationToken).ConfigureAwait(false);

            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = account.Id,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            var isPersonalClient = client.Id == "1" || (client.ParentId != null && client.ParentId == "1");

            var sentPendingRemoteProgramRuns = await GetSentPendingRemoteProgramRunsAsync(
                isPersonalClient,
                query.AccountId,
                query.Id,
                cancellationToken).ConfigureAwait(false);

            if (sentPendingRemoteProgramRuns == null || !sentPendingRemoteProgramRuns.Any())
            {
                return new List<ProgramRunWithProgramNameModel>();
            }

            // sent pending remote program runs does not contain start date so attach program names for the UI to use
            var programIds = sentPendingRemoteProgramRuns.Select(p => p.ProgramId).Distinct().ToList();

            // GetProgramDictionaryAsync throws when any requested program is missing, so the
            // indexer below cannot fail on a missing key.
            var programNameDictionary = await GetProgramDictionaryAsync(programIds, query.Language).ConfigureAwait(false);

            return sentPendingRemoteProgramRuns.Select(p => new ProgramRunWithProgramNameModel()
            {
                ProgramName = programNameDictionary[p.ProgramId].Name,
                ProgramDescription = programNameDictionary[p.ProgramId].Description,
                ProgramRun = p
            }).ToList();
        }

        /// <summary>
        /// Pages through the client's own started, non-archived runs sorted by start date, using
        /// the caller's page parameters, and attaches each run's program name; the token is passed
        /// through even when the page is empty.
        /// </summary>
        public async Task<PagedResult<ProgramRunWithProgramNameModel>> HandleAsync(ClientGetStartedProgramRunsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
            {
                Id = query.AccountId,
            }, cancellationToken).ConfigureAwait(false);

            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = account.Id,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            var baseResult = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
            {
                Paged = true,
                AccountId = query.AccountId,
                ClientId = query.Id,
                Archived = false,
                HasStartDate = true,
                SortBy = ProgramRunSortByEnum.StartDate,
                PageParameters = query.PageParameters
            }, cancellationToken).ConfigureAwait(false);

            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new PagedResult<ProgramRunWithProgramNameModel>()
                {
                    Items = new List<ProgramRunWithProgramNameModel>(),
                    ContinuationToken = baseResult.ContinuationToken
                };
            }

            var programIds = baseResult.Items.Select(i => i.ProgramId).Distinct().ToList();

            var programNameDictionary = await GetProgramDictionaryAsync(programIds, query.Language).ConfigureAwait(false);

            var items = baseResult.Items.Select(p => new ProgramRunWithProgramNameModel()
            {
                ProgramName = programNameDictionary[p.ProgramId].Name,
                ProgramRun = p
            }).ToList();

            return new PagedResult<ProgramRunWithProgramNameModel>()
            {
                Items = items,
                ContinuationToken = baseResult.ContinuationToken
            };
        }

        /// <summary>
        /// Pages through started runs of the client in RemoteAccountId that links back to this
        /// account and client. When no such client exists, an empty page with a null token is
        /// returned, which callers read as the end of the list.
        /// </summary>
        public async Task<PagedResult<ProgramRunWithProgramNameModel>> HandleAsync(ClientGetStartedRemoteProgramRunsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.RemoteAccountId, nameof(query.RemoteAccountId));

            ClientModel client;
            try
            {
                client = await HandleAsync(new ClientGetByRemoteClientQuery()
                {
                    AccountId = query.RemoteAccountId,
                    RemoteAccountId = query.AccountId,
                    RemoteId = query.Id
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                // remote client has no program runs started
                return new PagedResult<ProgramRunWithProgramNameModel>()
                {
                    Items = new List<ProgramRunWithProgramNameModel>(),
                    ContinuationToken = null
                };
            }

            // The runs are read from the remote account with the remote client's id, not from the
            // local account.
            var baseResult = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
            {
                Paged = true,
                AccountId = query.RemoteAccountId,
                ClientId = client.Id,
                Archived = false,
                HasStartDate = true,
                SortBy = ProgramRunSortByEnum.StartDate,
                PageParameters = query.PageParameters
            }, cancellationToken).ConfigureAwait(false);

            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new PagedResult<ProgramRunWithProgramNameModel>()
                {
                    Items = new List<ProgramRunWithProgramNameModel>(),
                    ContinuationToken = baseResult.ContinuationToken
                };
            }

            var programIds = baseResult.Items.Select(i => i.ProgramId).Distinct().ToList();

            var programNameDictionary = await GetProgramDictionaryAsync(programIds, query.Language).ConfigureAwait(false);

            var items = baseResult.Items.Select(p => new ProgramRunWithProgramNameModel()
            {
                ProgramName = programNameDictionary[p.ProgramId].Name,
                ProgramRun = p
            }).ToList();

            return new PagedResult<ProgramRunWithProgramNameModel>()
            {
                Items = items,
                ContinuationToken = baseResult.ContinuationToken
            };
        }

        /// <summary>
        /// Combines the local summary with up to five latest started runs and one summary per
        /// remote account of a personal client; the local summary always comes first in the list.
        /// </summary>
        public async Task<IEnumerable<AccountSummaryWithProgramRunsModel>> HandleAsync(ClientGetStartedProgramRunsSummaryQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
            {
                Id = query.AccountId,
            }, cancellationToken).ConfigureAwait(false);

            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = account.Id,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            var isPersonalClient = client.Id == "1" || (client.ParentId != null && client.ParentId == "1");

            var remoteAccountIds = account.RemoteAccounts?.Select(a => a.Id).ToList();

            var summaries = new List<AccountSummaryWithProgramRunsModel>();

            var summary = await GetStartedLocalProgramRunsSummaryAsync(account, query.Id, query.Language, cancellationToken).ConfigureAwait(false);
            if (summary != null)
            {
                summaries.Add(summary);
            }

            var remoteSummaries = await GetStartedRemoteProgramRunsSummariesAsync(isPersonalClient, remoteAccountIds, query.AccountId, query.Id, query.Language, cancellationToken).ConfigureAwait(false);
            if (remoteSummaries != null && remoteSummaries.Any())
            {
                summaries.AddRange(remoteSummaries);
            }

            return summaries;
        }

        /// <summary>
        /// Returns the distinct ids of clients in remoteClientAccountId that are linked from
        /// clients in accountId, or null when none are linked. It calls the ClientGetAllQuery
        /// handler in non-paged mode, so all matching clients are gathered.
        /// </summary>
        private async Task<IEnumerable<string>> GetClientIdsLinkedToAccount(string accountId, string remoteClientAccountId, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(remoteClientAccountId, nameof(remoteClientAccountId));

            // get all clients that match the remote client account id
            var clientsLinkedToAccountResult = await HandleAsync(new ClientGetAllQuery()
            {
                RemoteClientAccountId = remoteClientAccountId,
                AccountId = accountId,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            if (clientsLinkedToAccountResult?.Items == null || !clientsLinkedToAccountResult.Items.Any())
            {
                // no clients found that match the accountId and remote client accountId
                return null;
            }

            // Clients without a remote client id are skipped, so the result holds only real ids.
            return clientsLinkedToAccountResult.Items
                .Where(c => !string.IsNullOrEmpty(c.RemoteClient?.Id))
                .Select(c => c.RemoteClient?.Id)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Returns the program ids of the account's "free" addon, but only for clients flagged as
        /// personal; everyone else, and accounts without that addon, get null.
        /// </summary>
        private async Task<IEnumerable<string>> GetFreeProgramsIdsAsync(string accountId, string clientId, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(accountId, nameof(clientId));

            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
            {
                Id = accountId
            }, cancellationToken).ConfigureAwait(false);

            // License properties are filled for the current time before the addons are searched;
            // the search reads the account after this calculation.
            accountPropertyCalculator.AddLicenseProperties(account, DateTime.UtcNow);

            // SingleOrDefault throws if two addons share the id "free".
            var freeAddonInfo = account.License.Addons.SingleOrDefault(a => a.Id == "free");

            if (freeAddonInfo == null)
            {
                return null;
            }

            var client = await HandleAsync(new ClientGetByIdQuery()
            {
                AccountId = accountId,
                Id = clientId
            }, cancellationToken).ConfigureAwait(false);

            var isPersonalClient = clientId == "1" || client.ParentId == "1";

            return isPersonalClient ? freeAddonInfo.ProgramIds : null;
        }

        /// <summary>
        /// Adds one scan products entry for a run when its shopping list yields products from the
        /// requested distributor. Only programs "methylation" and "compass" have shopping lists
        /// here; any other program leaves the product id set empty and adds nothing.
        /// </summary>
        private async Task AddScanProductsAsync(List<ClientScanProductsModel> list, ProgramRunModel programRun, string distributorId, string language)
        {
            if (string.IsNullOrEmpty(distributorId))
            {
                return;
            }

            var productIds = new HashSet<string>();

            // Methylation runs are matched through the configured distributor id: any other
            // distributor gets nothing for them.
            if (programRun.ProgramId == "methylation")
            {
                // match program runs to distributors
                if (distributorId != distributorJalrezaConfig.DistributorId)
                {
                    return;
                }

                var methylationProgramRun = await methylationProgramRunReader.HandleAsync(
                    new MethylationProgramRunGetByIdQuery()
                    {
                        AccountId = programRun.AccountId,
                        Id = programRun.Id
                    }).ConfigureAwait(false);

                if (methylationProgramRun.ShoppingListCombined != null && methylationProgramRun.ShoppingListCombined.Any())
                {
                    productIds.UnionWith(methylationProgramRun.ShoppingListCombined);
                }
            }
            else if (programRun.ProgramId == "compass")
            {
                var compassProgramRun = await compassProgramRunReader.HandleAsync(
                    new CompassProgramRunGetByIdQuery
                    {
                        AccountId = programRun.AccountId,
                        Id = programRun.Id
                    }).ConfigureAwait(false);

                // The calculator is applied to the run before its settings and shopping list are
                // read below.
                CompassProgramRunPropertyCalculator.AddProperties(compassProgramRun);

                // match program runs to distributors
                if (distributorId != compassProgramRun.Settings?.DistributorId)
                {
                    return;
                }

                if (compassProgramRun.ShoppingListCombined != null && compassProgramRun.ShoppingListCombined.Any())
                {
                    productIds.UnionWith(compassProgramRun.ShoppingListCombined);
                }
            }

            if (!productIds.Any())
            {
                // no ids to update, nothing to do
                return;
            }

            // Products are fetched unpaged for this distributor and language, limited to the
            // shopping list ids; when none exist, no entry is added and the caller may try an
            // older run of the same program.
            var distributorProductsResult = await distributorProductQueryHandler.HandleAsync(
                new DistributorProductGetAllQuery
                {
                    Paged = false,
                    Ids = productIds,
                    DistributorId = distributorId,
                    Language = language
                }).ConfigureAwait(false);

            if (distributorProductsResult.Items == null || !distributorProductsResult.Items.Any())
            {
                return;
            }

            var productSummaries = await distributorProductToDisplaySummaryConverter.ConvertAllToDisplaySummaryAsync(distributorProductsResult.Items, language).ConfigureAwait(false);

            // The program model is fetched last, after products are known to exist, so a program
            // read is made only for entries that are added.
            var model = new ClientScanProductsModel
            {
                Program = await programQueryHandler.HandleAsync(new ProgramGetByIdWithCacheQuery()
                {
                    Id = programRun.ProgramId,
                    Language = language
                }).ConfigureAwait(false),
                ProgramRun = programRun,
                Products = productSummaries
            };

            list.Add(model);
        }

        /// <summary>
        /// For a personal client, reads up to five latest started runs of its linked client in each
        /// remote account; accounts with no runs, or no linked client, are left out. Returns null
        /// when nothing is found.
        /// </summary>
        private async Task<IEnumerable<AccountSummaryWithProgramRunsModel>> GetStartedRemoteProgramRunsSummariesAsync(
            bool isPersonalClient,
            IEnumerable<string> remoteAccountIds,
            string accountId,
            string clientId,
            string language,
            CancellationToken cancellationToken = default)
        {
            if (!isPersonalClient)
            {
                return null;
            }

            if (remoteAccountIds == null || !remoteAccountIds.Any())
            {
                return null;
            }

            var distinctRemoteIds = remoteAccountIds.Distinct().ToList();

            var remoteAccountsPagedResult = await accountQueryHandler.HandleAsync(new AccountGetAllQuery()
            {
                Ids = distinctRemoteIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            var remoteAccounts = remoteAccountsPagedResult.Items;

            var accountProgramRunDictionary = new Dictionary<string, PagedResult<ProgramRunModel>>();

            foreach (var remoteAccount in remoteAccounts)
            {
                ClientModel remoteClient = null;

                try
                {
                    remoteClient = await HandleAsync(new ClientGetByRemoteClientQuery()
                    {
                        AccountId = remoteAccount.Id,
                        RemoteAccountId = accountId,
                        RemoteId = clientId
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // remote client data not found. this is an invalid state. remote account was removed but not clean up properly.
                    // very unlikely but ignore this client for the summary
                    continue;
                }

                // Only the first page of at most five runs is read; its continuation token later
                // sets hasMoreProgramRuns.
                var remoteProgramRunsPagedResult = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
                {
                    Paged = true,
                    AccountId = remoteAccount.Id,
                    ClientId = remoteClient.Id,
                    Archived = false,
                    HasStartDate = true,
                    SortBy = ProgramRunSortByEnum.StartDate,
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = 5,
                        ContinuationToken = null
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (remoteProgramRunsPagedResult.Items != null && remoteProgramRunsPagedResult.Items.Any())
                {
                    accountProgramRunDictionary.Add(remoteAccount.Id, remoteProgramRunsPagedResult);
                }
            }

            if (!accountProgramRunDictionary.Any(d => d.Value != null && d.Value.Items.Any()))
            {
                return null;
            }


            var programIds = accountProgramRunDictionary.Values.SelectMany(v => v.Items).Select(p => p.ProgramId).Distinct().ToList();

            var programNameDictionary = await GetProgramDictionaryAsync(programIds, language, cancellationToken).ConfigureAwait(false);

            var models = new List<AccountSummaryWithProgramRunsModel>();
            // Summaries follow the order of the account query result, not the order of the ids
            // passed in.
            foreach (var remoteAccount in remoteAccounts)
            {
                if (accountProgramRunDictionary.ContainsKey(remoteAccount.Id))
                {
                    var pagedResult = accountProgramRunDictionary[remoteAccount.Id];

                    var programRunNames = pagedResult.Items
                        .Select(p => new ProgramRunWithProgramNameModel
                        {
                            ProgramName = programNameDictionary[p.ProgramId].Name,
                            ProgramRun = p
                        })
                        .ToList();

                    var hasMoreProgramRuns = !string.IsNullOrEmpty(pagedResult.ContinuationToken);

                    var summaryModel = AccountMapper.Map(remoteAccount, programRunNames, hasMoreProgramRuns);

                    models.Add(summaryModel);
                }
            }

            return models;
        }

        /// <summary>
        /// Summarizes the client's own latest started runs as one account summary with at most five
        /// runs; null when none have started.
        /// </summary>
        private async Task<AccountSummaryWithProgramRunsModel> GetStartedLocalProgramRunsSummaryAsync(
            AccountModel account,
            string clientId,
            string language,
            CancellationToken cancellationToken = default)
        {
            var localProgramRuns = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
            {
                Paged = true,
                AccountId = account.Id,
                ClientId = clientId,
                Archived = false,
                HasStartDate = true,
                SortBy = ProgramRunSortByEnum.StartDate,
                PageParameters = new PageParametersModel
                {
                    MaxItemCount = 5
                }
            }, cancellationToken).ConfigureAwait(false);

            if (localProgramRuns.Items == null || !localProgramRuns.Items.Any())
            {
                return null;
            }

            var programIds = localProgramRuns.Items.Select(p => p.ProgramId).Distinct().ToList();

            var programNameDictionary = await GetProgramDictionaryAsync(
                programIds,
                language,
                cancellationToken).ConfigureAwait(false);

            var programRunNames = localProgramRuns.Items
                     .Select(p => new ProgramRunWithProgramNameModel
                     {
                         ProgramName = programNameDictionary[p.ProgramId].Name,
                         ProgramRun = p
                     })
                     .ToList();

            // A non-empty continuation token means more than the five runs exist, which the
            // summary reports as hasMoreProgramRuns.
            var hasMoreProgramRuns = !string.IsNullOrEmpty(localProgramRuns.ContinuationToken);

            return AccountMapper.Map(account, programRunNames, hasMoreProgramRuns);
        }

        /// <summary>
        /// Loads the program models for every program id mentioned on the scans page (available
        /// programs, history, received and sent invites) in one cached query; null when the page
        /// mentions no program.
        /// </summary>
        private async Task<IEnumerable<ProgramModel>> GetProgramsAsync(ClientScansPageModel model, string language, CancellationToken cancellationToken = default)
        {
            var allDistictProgramIds = new HashSet<string>();

            if (model.AvailablePrograms != null && model.AvailablePrograms.Any())
            {
                allDistictProgramIds.UnionWith(model.AvailablePrograms.Select(p => p.Id));
            }

            if (model.ProgramRunHistory != null && model.ProgramRunHistory.Any())
            {
                allDistictProgramIds.UnionWith(model.ProgramRunHistory.Select(r => r.ProgramId).Distinct());
            }

            if (model.ReceivedInvites != null && model.ReceivedInvites.Any())
            {
                allDistictProgramIds.UnionWith(model.ReceivedInvites.Select(r => r.ProgramId).Distinct());
            }

            if (model.SentInvites != null && model.SentInvites.Any())
            {
                allDistictProgramIds.UnionWith(model.SentInvites.Select(r => r.ProgramId).Distinct());
            }

            if (!allDistictProgramIds.Any())
            {
                return null;
            }

            var programs = await programQueryHandler.HandleAsync(new ProgramGetAllWithCacheQuery
            {
                Ids = allDistictProgramIds,
                Language = language
            }, cancellationToken).ConfigureAwait(false);

            return programs;
        }

        /// <summary>
        /// Loads the named programs in one cached query and maps them by id; an empty or null id
        /// list gives an empty dictionary without a query. Every requested id is then checked, so
        /// callers may index the result directly.
        /// </summary>
        private async Task<Dictionary<string, ProgramModel>> GetProgramDictionaryAsync(IEnumerable<string> programIds, string language, CancellationToken cancellationToken = default)
        {
            var uniqueProgramIds = new HashSet<string>();

            if (programIds == null || !programIds.Any())
            {
                return new Dictionary<string, ProgramModel>();
            }

            uniqueProgramIds.UnionWith(programIds);

            var getAllProgramsResult = await programQueryHandler.HandleAsync(
                new ProgramGetAllWithCacheQuery
                {
                    Ids = uniqueProgramIds,
                    Language = language
                },
                cancellationToken)
            .ConfigureAwait(false);

            // ToDictionary throws if the program query returns two programs with the same id.
            var result = getAllProgramsResult?.ToDictionary(p => p.Id, p => p);

            foreach (var programId in programIds)
            {
                if (result == null || !result.ContainsKey(programId))
                {
                    // The first missing id is named in the exception; a null program result fails
                    // here as well for any non-empty request.
                    throw new ObjectNotFoundException($"program id not found {programId}");
                }
            }

            return result;
        }

        /// <summary>
        /// Maps the given remote accounts to summaries; null when there are no ids or none of the
        /// accounts is found.
        /// </summary>
        private async Task<IEnumerable<AccountSummaryModel>> GetRemoteAccountsAsync(IEnumerable<string> remoteAccountIds, CancellationToken cancellationToken = default)
        {
            if (remoteAccountIds == null || !remoteAccountIds.Any())
            {
                return null;
            }

            var remoteAccountsPagedResult = await accountQueryHandler.HandleAsync(new AccountGetAllQuery()
            {
                Ids = remoteAccountIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            if (remoteAccountsPagedResult.Items == null || !remoteAccountsPagedResult.Items.Any())
            {
                return null;
            }

            return remoteAccountsPagedResult.Items.Select(a => AccountMapper.Map(a)).ToList();
        }

        /// <summary>
        /// Picks the most recently started run of one program from the history, or null when the
        /// program has never been run.
        /// </summary>
        private ProgramRunModel GetLastProgramRun(string availableProgramId, IEnumerable<ProgramRunModel> programRunHistory)
        {
            if (programRunHistory == null || !programRunHistory.Any())
            {
                return null;
            }

            return programRunHistory.Where(r => r.ProgramId == availableProgramId).OrderByDescending(r => r.StartDate).FirstOrDefault();
        }

        /// <summary>
        /// For a personal client, gathers pending remote runs (remote, not started, not archived)
        /// of its linked client in every remote account and orders them newest created first across
        /// all accounts; null when there are none.
        /// </summary>
        private async Task<IEnumerable<ProgramRunModel>> GetReceivedPendingRemoteProgramRunsAsync(
            bool isPersonalClient,
            IEnumerable<string> remoteAccountIds,
            string accountId,
            string clientId,
            CancellationToken cancellationToken = default)
        {
            if (remoteAccountIds == null || !remoteAccountIds.Any())
            {
                return null;
            }

            // Checked after the id list, so a client not flagged as personal with no remote
            // accounts also gets null.
            if (!isPersonalClient)
            {
                // not anonymous client do not have remote programs to list
                return null;
            }

            var remoteProgramRuns = new List<ProgramRunModel>();

            foreach (var remoteAccountId in remoteAccountIds)
            {
                ClientModel remoteClient = null;

                try
                {
                    remoteClient = await HandleAsync(new ClientGetByRemoteClientQuery()
                    {
                        AccountId = remoteAccountId,
                        RemoteAccountId = accountId,
                        RemoteId = clientId
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // remote client data not found. this is an invalid state. remote account was remoted but not clean up properly.
                    // very unlikely but ignore this client for the summary
                    continue;
                }

                var remoteProgramRunResult = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
                {
                    Paged = true,
                    AccountId = remoteAccountId,
                    ClientId = remoteClient.Id,
                    Archived = false,
                    Remote = true,
                    HasStartDate = false
                }, cancellationToken).ConfigureAwait(false);

                if (remoteProgramRunResult.Items != null && remoteProgramRunResult.Items.Any())
                {
                    remoteProgramRuns.AddRange(remoteProgramRunResult.Items);
                }
            }

            return remoteProgramRuns.Any() ? remoteProgramRuns.OrderByDescending(r => r.AggregateInfo.CreatedDate).ToList() : null;
        }

        /// <summary>
        /// Same source as GetReceivedPendingRemoteProgramRunsAsync but grouped into one summary per
        /// remote account with program names and descriptions, reading all pending runs unpaged.
        /// </summary>
        private async Task<IEnumerable<AccountSummaryWithProgramRunsModel>> GetReceivedPendingRemoteProgramRunsWithAccountSummariesAsync(
            bool isPersonalClient,
            IEnumerable<string> remoteAccountIds,
            string accountId,
            string clientId,
            string language,
            CancellationToken cancellationToken = default)
        {
            if (remoteAccountIds == null || !remoteAccountIds.Any())
            {
                return null;
            }

            // Duplicate ids are removed before the account query so each remote account is
            // processed once.
            remoteAccountIds = remoteAccountIds.Distinct().ToList();

            if (!isPersonalClient)
            {
                // not anonymous client do not have remote programs to list
                return null;
            }

            var remoteAccountsPagedResult = await accountQueryHandler.HandleAsync(new AccountGetAllQuery()
            {
                Ids = remoteAccountIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            var remoteAccounts = remoteAccountsPagedResult.Items;

            var accountProgramRunDictionary = new Dictionary<string, IEnumerable<ProgramRunModel>>();

            foreach (var remoteAccount in remoteAccounts)
            {
                var programRuns = new List<ProgramRunModel>();

                ClientModel remoteClient = null;

                try
                {
                    remoteClient = await HandleAsync(new ClientGetByRemoteClientQuery()
                    {
                        AccountId = remoteAccount.Id,
                        RemoteAccountId = accountId,
                        RemoteId = clientId
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // remote client data not found. this is an invalid state. remote account was remoted but not clean up properly.
                    // very unlikely but ignore this client for the summary
                    continue;
                }

                var remoteProgramRuns = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
                {
                    Paged = false,
                    AccountId = remoteAccount.Id,
                    ClientId = remoteClient.Id,
                    Archived = false,
                    Remote = true,
                    HasStartDate = false
                }, cancellationToken).ConfigureAwait(false);

                if (remoteProgramRuns.Items != null && remoteProgramRuns.Items.Any())
                {
                    programRuns.AddRange(remoteProgramRuns.Items);
                    accountProgramRunDictionary.Add(remoteAccount.Id, programRuns);
                }
            }

            if (!accountProgramRunDictionary.Any(d => d.Value != null && d.Value.Any()))
            {
                return null;
            }

            var programIds = accountProgramRunDictionary.Values.SelectMany(v => v).Select(p => p.ProgramId).Distinct().ToList();

            var programNameDictionary = await GetProgramDictionaryAsync(programIds, language, cancellationToken).ConfigureAwait(false);

            var models = new List<AccountSummaryWithProgramRunsModel>();
            foreach (var remoteAccount in remoteAccounts)
            {
                if (accountProgramRunDictionary.ContainsKey(remoteAccount.Id))
                {
                    var programRuns = accountProgramRunDictionary[remoteAccount.Id];

                    var programRunNames = programRuns
                        .Select(p => new ProgramRunWithProgramNameModel
                        {
                            ProgramName = programNameDictionary[p.ProgramId].Name,
                            ProgramRun = p,
                            ProgramDescription = programNameDictionary[p.ProgramId].Description
                        })
                        .ToList();

                    // hasMoreProgramRuns is always false because the runs were read unpaged.
                    var summaryModel = AccountMapper.Map(remoteAccount, programRunNames, false);

                    models.Add(summaryModel);
                }
            }

            return models;
        }

        /// <summary>
        /// Reads this client's own remote runs that are not started yet, newest created first;
        /// clients flagged as personal get null, as do clients with no such runs.
        /// </summary>
        private async Task<IEnumerable<ProgramRunModel>> GetSentPendingRemoteProgramRunsAsync(
            bool isPersonalClient,
            string accountId,
            string clientId,
            CancellationToken cancellationToken = default)
        {
            if (isPersonalClient)
            {
                // anonymous clients can not have sent remote program runs
                return null;
            }

            var remoteProgramRunsResult = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
            {
                Paged = false,
                AccountId = accountId,
                ClientId = clientId,
                Archived = false,
                Remote = true,
                HasStartDate = false
            }, cancellationToken).ConfigureAwait(false);

            if (remoteProgramRunsResult.Items == null || !remoteProgramRunsResult.Items.Any())
            {
                return null;
            }


            return remoteProgramRunsResult.Items.OrderByDescending(r => r.AggregateInfo.CreatedDate).ToList();
        }

        /// <summary>
        /// Merges the client's local started runs with, for a personal client, the started runs of
        /// its linked client in each remote account, sorted by start date newest first. Local runs
        /// are always read; an empty merge gives null.
        /// </summary>
        private async Task<IEnumerable<ProgramRunModel>> GetProgramRunHistoryAsync(
            bool isPersonalClient,
            IEnumerable<string> remoteAccountIds,
            string accountId,
            string clientId,
            CancellationToken cancellationToken = default)
        {
            var programRuns = new List<ProgramRunModel>();

            var localProgramRuns = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
            {
                Paged = true,
                AccountId = accountId,
                ClientId = clientId,
                Archived = false,
                HasStartDate = true,
                SortBy = ProgramRunSortByEnum.StartDate
            }, cancellationToken).ConfigureAwait(false);

            if (localProgramRuns.Items != null && localProgramRuns.Items.Any())
            {
                programRuns.AddRange(localProgramRuns.Items);
            }

            // Clients not flagged as personal, or accounts without remote links, stop here with
            // only local runs.
            if (!isPersonalClient || remoteAccountIds == null || !remoteAccountIds.Any())
            {
                return !programRuns.Any() ? null : programRuns.OrderByDescending(r => r.StartDate).ToList();
            }

            foreach (var remoteAccountId in remoteAccountIds)
            {
                ClientModel remoteClient = null;

                try
                {
                    remoteClient = await HandleAsync(new ClientGetByRemoteClientQuery()
                    {
                        AccountId = remoteAccountId,
                        RemoteAccountId = accountId,
                        RemoteId = clientId
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // remote client data not found. this is an invalid state. remote account was remoted but not clean up properly.
                    // very unlikely but ignore this client for the summary
                    continue;
                }

                var remoteProgramRunResult = await programRunQueryHandler.HandleAsync(new ProgramRunGetAllQuery()
                {
                    Paged = true,
                    AccountId = remoteAccountId,
                    ClientId = remoteClient.Id,
                    Archived = false,
                    HasStartDate = true,
                    SortBy = ProgramRunSortByEnum.StartDate
                }, cancellationToken).ConfigureAwait(false);

                if (remoteProgramRunResult.Items != null && remoteProgramRunResult.Items.Any())
                {
                    programRuns.AddRange(remoteProgramRunResult.Items);
                }
            }

            return !programRuns.Any() ? null : programRuns.OrderByDescending(r => r.StartDate).ToList();
        }
        /// <summary>
        /// Adding pattern to avoid running out of memory when get all with details.
        /// </summary>
        private async Task<IEnumerable<ClientWithDetailsModel>> GetAllWithDetailsAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Each pass overwrites the query's PageParameters with the current token and a page
            // size of 1000, so the caller's query object is changed.
            string continuationToken = null;
            var result = new List<ClientWithDetailsModel>();
            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };

                // Each page goes through the with-details handler, so parent and referral lookups
                // are batched per page of up to 1000 clients.
                var queryResult = await HandleAsync(new ClientGetAllWithDetailsQuery
                {
                    Query = query
                }, cancellationToken).ConfigureAwait(false);

                if (queryResult.Items != null && queryResult.Items.Any())
                {
                    result.AddRange(queryResult.Items);
                }

                if (queryResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = queryResult.ContinuationToken;
            }

            return result;
        }

        /// <summary>
        /// Adding pattern to avoid running out of memory when get all.
        /// </summary>
        private async Task<IEnumerable<ClientModel>> GetAllAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Gathers every matching client by paging through the reader; when Ids are given they
            // are split by Chunker.ChunkBy with a size of 400, and each chunk is paged through
            // separately.
            var result = new List<ClientModel>();

            IEnumerable<IEnumerable<string>> chunkedIds;

            if (query.Ids == null || !query.Ids.Any())
            {
                // A single null chunk stands for "no id filter", so the loop below runs once with
                // Ids set to null.
                chunkedIds = new List<List<string>>
                {
                    null,
                };
            }
            else
            {
                chunkedIds = Chunker.ChunkBy(query.Ids, 400);
            }

            foreach (var chunk in chunkedIds)
            {
                string continuationToken = null;

                while (true)
                {
                    // The caller's query is changed in place: Paged, PageParameters and Ids are
                    // overwritten on each pass, and the query still carries
                    // NotLinkedWithAccountId, so that filter also runs on each inner page.
                    query.Paged = true;
                    query.PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    };

                    query.Ids = chunk;

                    var queryResult = await HandleAsync(query, cancellationToken).ConfigureAwait(false);

                    if (queryResult.Items != null && queryResult.Items.Any())
                    {
                        result.AddRange(queryResult.Items);
                    }

                    if (queryResult.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = queryResult.ContinuationToken;
                }
            }
            return result;
        }

        /// <summary>
        /// Fetches the clients with the given ids in one account, chunked and paged like
        /// GetAllAsync but with a fresh query per page; null for an empty id list, which callers
        /// turn into an empty dictionary.
        /// </summary>
        private async Task<IEnumerable<ClientModel>> GetAllWithIdsAsync(string accountId, IEnumerable<string> ids, CancellationToken cancellationToken = default)
        {
            if (ids == null || !ids.Any())
            {
                return null;
            }

            var chunkedIds = Chunker.ChunkBy(ids, 400);

            var result = new List<ClientModel>();

            foreach (var chunk in chunkedIds)
            {
                string continuationToken = null;

                while (true)
                {
                    var queryResult = await HandleAsync(new ClientGetAllQuery
                    {
                        AccountId = accountId,
                        Ids = chunk,
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        }
                    }, cancellationToken).ConfigureAwait(false);

                    if (queryResult.Items != null && queryResult.Items.Any())
                    {
                        result.AddRange(queryResult.Items);
                    }

                    if (queryResult.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = queryResult.ContinuationToken;
                }
            }

            return result;
        }
    }
}

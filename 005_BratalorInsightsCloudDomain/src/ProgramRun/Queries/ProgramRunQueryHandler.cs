/*
 * Answers read-side queries about program runs: single runs, filtered lists, counts, Excel
 * exports, report and invite links, tokens, report account and distributor details, and email
 * availability. Most handlers check required ids, then pass the work to IProgramRunReader,
 * IClientReader or another query handler, and several reuse the by-id handler to load the run
 * before adding to it. Paged reader results are drained the same way each time: request a page,
 * use its items, and repeat while a continuation token comes back. The details handler joins runs
 * with client and program names through two private dictionary builders, and the Excel handler
 * builds on it after forcing unpaged retrieval. No state is held beyond the injected
 * collaborators, so calls may come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Exceptions;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    /// <summary>
    /// Each public HandleAsync overload serves one query type; overloads call each other by query
    /// type, so changing one handler's rules can change the results of the handlers built on it.
    /// </summary>
    public class ProgramRunQueryHandler : IProgramRunQueryHandler
    {
        private readonly IProgramRunReader programRunReader;
        private readonly IClientReader clientReader;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IProgramRunExcelWriter programRunExcelWriter;
        private readonly IAccountQueryHandler accountQueryHandler;
        /// <summary>
        /// Used only by the report link handler to turn the account, run and program ids into the
        /// opaque token placed in the report URL.
        /// </summary>
        private readonly ProgramRunReportTokenEncryptor programRunReportTokenEncryptor;
        /// <summary>
        /// Supplies the portal base URL for report links plus the key and salt handed to the
        /// program run and client token calculators.
        /// </summary>
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IAccountReader accountReader;
        /// <summary>
        /// Builds the start and report URLs for remote scan invites and client report links from a
        /// run, its account and an optional parent client.
        /// </summary>
        private readonly ProgramRunInviteUrlGenerator programRunInviteUrlGenerator;

        public ProgramRunQueryHandler(IProgramRunReader programRunReader, IClientReader clientReader, IProgramQueryHandler programQueryHandler, IProgramRunExcelWriter programRunExcelWriter, IAccountQueryHandler accountQueryHandler, ProgramRunReportTokenEncryptor programRunReportTokenEncryptor, ICustomerPortalConfiguration customerPortalConfiguration, IDistributorQueryHandler distributorQueryHandler, IAccountReader accountReader, ProgramRunInviteUrlGenerator programRunInviteUrlGenerator)
        {
            this.programRunReader = programRunReader;
            this.clientReader = clientReader;
            this.programQueryHandler = programQueryHandler;
            this.programRunExcelWriter = programRunExcelWriter;
            this.accountQueryHandler = accountQueryHandler;
            this.programRunReportTokenEncryptor = programRunReportTokenEncryptor;
            this.customerPortalConfiguration = customerPortalConfiguration;
            this.distributorQueryHandler = distributorQueryHandler;
            this.accountReader = accountReader;
            this.programRunInviteUrlGenerator = programRunInviteUrlGenerator;
        }

        /// <summary>
        /// Returns the first program run the reader yields for the given filters, reading one item
        /// per page; the caller's filters are copied into a fresh ProgramRunGetAllQuery so the
        /// incoming query is never changed.
        /// </summary>
        public async Task<ProgramRunModel> HandleAsync(ProgramRunGetLastQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, "AccountId");

            string continuationToken = null;

            // A page can come back empty yet still carry a continuation token, so the loop keeps
            // following tokens until an item appears or the token runs out.
            while (true)
            {
                var innerQuery = new ProgramRunGetAllQuery
                {
                    AccountId = query.AccountId,
                    ClientId = query.ClientId,
                    Archived = query.Archived,
                    ProgramId = query.ProgramId,
                    HasStartDate = query.HasStartDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1
                    }
                };
                var result = await this.programRunReader.HandleAsync(innerQuery, cancellationToken).ConfigureAwait(false);
                if (result.Items != null && result.Items.Any())
                {
                    return result.Items.First();
                }
                if (result.ContinuationToken != null)
                {
                    continuationToken = result.ContinuationToken;
                    continue;
                }
                break;
            }
            
            
            // Reached only when every page was empty and no continuation token remains, meaning no
            // run matches the filters for this account.
            throw new ObjectNotFoundException("ProgramRun Last not found for account " + query.AccountId);
        }

        public async Task<ProgramRunModel> HandleAsync(ProgramRunGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, "AccountId");
            RequiredStringValidator.Validate(query.Id, "Id");

            // Both ids must be non-empty before the lookup; what happens when no run has that id
            // is decided by the reader.
            return await this.programRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ProgramRunWithInvitationDetails> HandleAsync(ProgramRunGetWithInvitationDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var model = new ProgramRunWithInvitationDetails();

            // The run is loaded first because its ProgramId and AccountId drive the next two
            // lookups; the stored AccountId, not the one in the query, is used for the account
            // name.
            model.ProgramRun = await HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);
            // Uses the cached program lookup with the requested language, so the program comes
            // back localized to that language.
            model.Program = await this.programQueryHandler.HandleAsync(new ProgramGetByIdWithCacheQuery
            {
                Id = model.ProgramRun.ProgramId,
                Language = query.Language
            }, cancellationToken).ConfigureAwait(false);

            var account = await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = model.ProgramRun.AccountId
            }, cancellationToken).ConfigureAwait(false);

            model.AccountName = account.Name;

            return model;
        }

        /// <summary>
        /// When Paged is set, the reader's single page, continuation token included, is returned as
        /// is; otherwise every page is read and merged into one result.
        /// </summary>
        public async Task<PagedResult<ProgramRunModel>> HandleAsync(ProgramRunGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, "AccountId");

            if (query.Paged)
            {
                return await this.programRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            var returnedItems = new List<ProgramRunModel>();

            string continuationToken = null;

            while (true)
            {
                // This overwrites the caller's PageParameters on the query object itself, so after
                // the call the query holds the last continuation token used; page size is left to
                // the reader's default.
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken
                };

                var result = await this.programRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    returnedItems.AddRange(result.Items);
                }
                
                if (result.ContinuationToken != null)
                {
                    continuationToken = result.ContinuationToken;
                    continue;
                }
                
                break;
            }

            // The merged result always has a null continuation token, because the loop only ends
            // once the reader reports no further pages.
            return new PagedResult<ProgramRunModel>
            {
                ContinuationToken = null,
                Items = returnedItems
            };
        }

        /// <summary>
        /// Totals the per-page Count values across all pages; for example, pages reporting 40, 40
        /// and 7 with tokens on the first two return 87.
        /// </summary>
        public async Task<long> HandleAsync(ProgramRunGetCountQuery query, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            long count = 0;

            while (true)
            {
                // The paging token is written into the wrapped query, while the whole count query
                // is what goes to the reader, so the reader must read its paging from Query.
                query.Query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken
                };

                var baseResult = await this.programRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                count += baseResult.Count;

                if (baseResult.ContinuationToken != null)
                {
                    continuationToken = baseResult.ContinuationToken;
                    continue;
                }
                break;
            }

            return count;
        }

        /// <summary>
        /// Loads runs through the list handler, so Paged on the inner query decides whether one
        /// page or all pages are joined, then adds program names and client names.
        /// </summary>
        public async Task<PagedResult<ProgramRunWithDetailsModel>> HandleAsync(ProgramRunGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            if (query.Query == null)
            {
                throw new ArgumentNullException(nameof(query.Query));
            }

            var baseResult = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);


            // The continuation token is passed through so callers of a paged query can ask for the
            // next page; after an unpaged read it is null.
            var result = new PagedResult<ProgramRunWithDetailsModel>
            {
                ContinuationToken = baseResult.ContinuationToken
            };

            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                result.Items = new List<ProgramRunWithDetailsModel>();
                return result;
            }

            var returnedItems = new List<ProgramRunWithDetailsModel>();


            // Ids are gathered into sets so each program and client is fetched once; runs with
            // program ids A, A, B and client ids C1, null, C1 give programs {A, B} and clients
            // {C1}.
            var programIds = new HashSet<string>(baseResult.Items
                .Select(r => r.ProgramId));
            var clientIds = new HashSet<string>(baseResult.Items
                .Where(r => r.ClientId != null)
                .Select(r => r.ClientId));

            // Client lookups are limited to the query's account, and runs without a client id are
            // left out, since they carry a prospective client instead.
            var clientDictionary = await GetClientDicationaryAsync(query.Query.AccountId, clientIds, cancellationToken).ConfigureAwait(false);
            var programNamesDictionary = await GetProgramNameDicationaryAsync(programIds, query.Language, cancellationToken).ConfigureAwait(false);


            foreach (var programRun in baseResult.Items)
            {
                var fullModel = new ProgramRunWithDetailsModel
                {
                    ProgramRun = programRun,
                    ProgramName = programNamesDictionary[programRun.ProgramId]
                };
                if (programRun.ClientId != null)
                {
                    // Linked clients take their short name from PersonInfo, and HasRemoteClient is
                    // true when the client record carries a RemoteClient.
                    fullModel.ClientName = clientDictionary[programRun.ClientId].PersonInfo.Name.ToShort();
                    fullModel.HasRemoteClient = clientDictionary[programRun.ClientId].RemoteClient != null;
                }
                else
                {
                    // With no ClientId the run is taken to hold a ProspectiveClient whose name is
                    // used; such runs are never reported as having a remote client.
                    fullModel.ClientName = programRun.ProspectiveClient.Name.ToShort();
                    fullModel.HasRemoteClient = false;
                }
                returnedItems.Add(fullModel);
            }
            result.Items = returnedItems;

            return result;
        }

        /// <summary>
        /// Produces the Excel bytes for a filtered run list; both the details query and its inner
        /// list query must be present before anything is read.
        /// </summary>
        public async Task<byte[]> HandleAsync(ProgramRunGetExcelFileQuery query, CancellationToken cancellationToken = default)
        {
            if (query.Query == null)
            {
                throw new ArgumentNullException(nameof(query.Query));
            }

            if (query.Query.Query == null)
            {
                throw new ArgumentNullException(nameof(query.Query));
            }

            // Forces the unpaged path so the workbook holds every matching run rather than a
            // single page; this sets the flag on the caller's query object.
            query.Query.Query.Paged = false;

            var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return this.programRunExcelWriter.GetFileAsBytes(result.Items);
        }

        public async Task<ProgramRunReportLinkModel> HandleAsync(ProgramRunGetReportLinkQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, "AccountId");
            RequiredStringValidator.Validate(query.Id, "Id");

            var programRun = await HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            // Archived runs and runs with no StartDate are treated as having no report, so callers
            // get the same not-found error as for a missing run.
            if (programRun.Archived || programRun.StartDate == null)
            {
                throw new ObjectNotFoundException("Program Run Report Link not found");
            }

            // The token carries the account, run and program ids, so the report page can find the
            // run from the URL alone.
            var token = this.programRunReportTokenEncryptor.Encrypt(new ProgramRunReportTokenModel
            {
                AccountId = query.AccountId,
                Id = query.Id,
                ProgramId = programRun.ProgramId
            });

            return new ProgramRunReportLinkModel
            {
                AccountId = query.AccountId,
                Id = query.Id,
                Url = this.customerPortalConfiguration.BaseUrl + "/reports/" + token
            };
        }

        /// <summary>
        /// Builds the link a client follows to start a remote scan; the run's parent client, if it
        /// has one, is loaded so the URL generator can take it into account.
        /// </summary>
        public async Task<ProgramRunRemoteScanInviteLinkModel> HandleAsync(ProgramRunGetRemoteScanInviteLinkQuery query, CancellationToken cancellationToken = default)
        {
            var programRun = await HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);
            ClientModel parent = null;
            if(programRun.ClientParentId != null)
            {
                // The parent is looked up under the run's own account, so a parent id from another
                // account does not resolve here.
                parent = await this.clientReader.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = programRun.AccountId,
                    Id = programRun.ClientParentId
                }, cancellationToken).ConfigureAwait(false);
            }
            // This handler reads the account through IAccountReader, while other handlers in this
            // class go through the account query handler.
            var account = await this.accountReader.HandleAsync(new AccountGetByIdQuery
            {
                Id = programRun.AccountId
            }, cancellationToken).ConfigureAwait(false);

            var url = this.programRunInviteUrlGenerator.GetStartUrl(programRun, account, parent);
            return new ProgramRunRemoteScanInviteLinkModel
            {
                AccountId = query.AccountId,
                Id = query.Id,
                Url = url
            };
        }

        /// <summary>
        /// Builds a report URL for the client; a child client's report can only be shared once its
        /// parent is linked to a remote account.
        /// </summary>
        public async Task<ProgramRunReportLinkModel> HandleAsync(ProgramRunGetClientReportLinkQuery query, CancellationToken cancellationToken = default)
        {
            var programRun = await HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);
            ClientModel parent = null;
            if (programRun.ClientParentId != null)
            {
                parent = await this.clientReader.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = programRun.AccountId,
                    Id = programRun.ClientParentId
                }, cancellationToken).ConfigureAwait(false);
            }
            var account = await this.accountReader.HandleAsync(new AccountGetByIdQuery
            {
                Id = programRun.AccountId
            }, cancellationToken).ConfigureAwait(false);

            string url;
            // A run with no parent client gets its report URL directly, with null passed for the
            // parent.
            if (parent == null)
            {
                url = this.programRunInviteUrlGenerator.GetReportUrl(programRun, account, null);
            }
            else
            {
                // The parent counts as linked only when it has a RemoteClient whose AccountId is
                // set; a missing RemoteClient or AccountId both end in the exception.
                if (parent.RemoteClient?.AccountId == null)
                {
                    throw new ProgramRunCannotShareReportWithClientParentIsNotLinkedException("Cannot share a report with a child who's parent has not been link");
                }
                url = this.programRunInviteUrlGenerator.GetReportUrl(programRun, account, parent);
            }
            
            return new ProgramRunReportLinkModel
            {
                AccountId = query.AccountId,
                Id = query.Id,
                Url = url
            };
        }

        /// <summary>
        /// Returns the distributor's name and, when a rank is requested, that rank's name and image
        /// for the business profile section of a report.
        /// </summary>
        public async Task<ProgramRunReportBusinessProfileDistributorInfoDetailsModel> HandleAsync(ProgramRunReportBusinessProfileDistributorInfoDetailsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.DistributorId, nameof(query.DistributorId));

            var distributor = await this.distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery
            {
                Id = query.DistributorId
            }, cancellationToken).ConfigureAwait(false);

            DistributorRankModel rank = null;
            // An empty RankId is written back to the query as null, so empty and missing ranks are
            // treated the same and leave the rank fields null.
            if (string.IsNullOrEmpty(query.RankId))
            {
                query.RankId = null;
            }


            if (query.RankId != null)
            {
                // SingleOrDefault throws InvalidOperationException if more than one rank shares
                // the id; a null Ranks list or no match leaves rank null and leads to the
                // not-found error below.
                rank = distributor.Ranks?.SingleOrDefault(r => r.Id == query.RankId);
                if (rank == null)
                {
                    throw new ObjectNotFoundException($"Distributors.{query.DistributorId}.Ranks.{query.RankId} not found");
                }
            }
            return new ProgramRunReportBusinessProfileDistributorInfoDetailsModel
            {
                DistributorName = distributor.Name,
                RankName = rank?.Name,
                RankImage = rank?.Image
            };
        }

        /// <summary>
        /// Copies the account fields a report needs into a reduced model, with the license cut down
        /// to the professional flag.
        /// </summary>
        public async Task<ProgramRunReportAccountModel> HandleAsync(ProgramRunReportAccountQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

            var account = await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.AccountId
            }, cancellationToken).ConfigureAwait(false);

            var returnedModel = new ProgramRunReportAccountModel
            {
                Id = account.Id,
                BusinessProfile = account.BusinessProfile,
                MasterClientInfo = account.MasterClientInfo,
                Name = account.Name,
                Settings = account.Settings,
                License = new ProgramRunReportAccountLicenseModel
                {
                    IsProfessional = account.License?.IsProfessional ?? false
                }
            };

            // When either the client id or the client parent id equals the literal "1" and the
            // account is not professional, the business profile is removed from the result;
            // professional accounts always keep it.
            if ((query.ClientId == "1" || query.ClientParentId == "1") && !returnedModel.License.IsProfessional)
            {
                returnedModel.BusinessProfile = null;
            }

            return returnedModel;
        }

        public async Task<ProgramRunProgramRunTokenModel> HandleAsync(ProgramRunGetProgramRunTokenQuery query, CancellationToken cancellationToken = default)
        {
            var model = new ProgramRunProgramRunTokenModel();

            var programRun = await this.HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            // The token is computed from the run's stored account and run ids plus the configured
            // ProgramRunTokenKey, so the same run and key always give the same token.
            model.ProgramRunToken = ProgramRunTokenCalculator.Calculate(programRun.AccountId, programRun.Id, customerPortalConfiguration.ProgramRunTokenKey);

            return model;
        }

        public async Task<ClientClientTokenModel> HandleAsync(ProgramRunGetClientTokenQuery query, CancellationToken cancellationToken = default)
        {
            var model = new ClientClientTokenModel();

            var programRun = await this.HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            // A client token needs a linked client; runs that only hold a prospective client are
            // rejected here.
            if (programRun.ClientId == null)
            {
                throw new InvalidOperationException("Program Run Client Id cannot be null");
            }
            // Computed from the run's account id, its client id and the configured
            // ClientTokenSalt.
            model.ClientToken = ClientTokenCalculator.Calculate(programRun.AccountId, programRun.ClientId, customerPortalConfiguration.ClientTokenSalt);

            return model;
        }

        /// <summary>
        /// Reports whether an email is free within an account, checking existing clients first and
        /// then unarchived program runs' prospective client emails.
        /// </summary>
        public async Task<ProgramRunEmailAvailableModel> HandleAsync(ProgramRunGetEmailAvailableQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Email, nameof(query.Email));

            // Both checks below use the normalized address, and it is what goes back in the
            // result, so the caller sees the form actually compared.
            var email = EmailValidator.NormalizeAndValidate(query.Email, nameof(query.Email));

            // Clients are checked first, so an address used by both a client and a program run is
            // reported as used by a client.
            if (await this.IsEmailUsedByClientAsync(query.AccountId, email, cancellationToken).ConfigureAwait(false))
            {
                return new ProgramRunEmailAvailableModel
                {
                    Available = false,
                    Email = email,
                    UsedAs = ProgramRunEmailAvailableUsedAsEnum.Client
                };
            }
            if (await this.IsEmailUsedByProgramRunAsync(query.AccountId, email, cancellationToken).ConfigureAwait(false))
            {
                return new ProgramRunEmailAvailableModel
                {
                    Available = false,
                    Email = email,
                    UsedAs = ProgramRunEmailAvailableUsedAsEnum.ProgramRun
                };
            }

            return new ProgramRunEmailAvailableModel
            {
                Available = true,
                Email = email
            };
        }

        /// <summary>
        /// Returns true as soon as any client in the account has this email, reading one item per
        /// page and following continuation tokens past empty pages.
        /// </summary>
        private async Task<bool> IsEmailUsedByClientAsync(string accountId, string email, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(email, nameof(email));
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            string continuationToken = null;

            while (true)
            {
                var searchResult = await this.clientReader.HandleAsync(new ClientGetAllQuery
                {
                    AccountId = accountId,
                    Email = email,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (searchResult.Items != null && searchResult.Items.Any())
                {
                    return true;
                }

                if (searchResult.ContinuationToken != null)
                {
                    continuationToken = searchResult.ContinuationToken;
                    continue;
                }

                break;
            }

            return false;
        }

        /// <summary>
        /// Same early-exit paging as the client check, but over program runs whose prospective
        /// client email matches; archived runs are left out, so their emails count as free.
        /// </summary>
        private async Task<bool> IsEmailUsedByProgramRunAsync(string accountId, string email, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(email, nameof(email));
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            string continuationToken = null;

            while (true)
            {
                var query = new ProgramRunGetAllQuery
                {
                    AccountId = accountId,
                    ProspectiveClientEmail = email,
                    Archived = false,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1
                    }
                };
                var result = await this.programRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (result.Items != null && result.Items.Any())
                {
                    return true;
                }
                if (result.ContinuationToken != null)
                {
                    continuationToken = result.ContinuationToken;
                    continue;
                }

                break;
            }

            return false;
        }

        /// <summary>
        /// Maps client id to client for the given ids within one account; an empty or null id list
        /// returns an empty map without querying.
        /// </summary>
        private async Task<Dictionary<string, ClientModel>> GetClientDicationaryAsync(string accountId, IEnumerable<string> clientIds, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            var dictionary = new Dictionary<string, ClientModel>();

            if (clientIds == null || !clientIds.Any())
            {
                return dictionary;
            }

            // The ids are split by Chunker.ChunkBy with size 100, and each chunk is queried and
            // paged through on its own.
            var cache = Chunker.ChunkBy(clientIds, 100);
            foreach (var chunk in cache)
            {
                string continuationToken = null;


                while (true)
                {
                    var query = new ClientGetAllQuery
                    {
                        AccountId = accountId,
                        Ids = chunk,
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                        }
                    };
                    var result = await this.clientReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    if (result.Items != null && result.Items.Any())
                    {
                        foreach (var item in result.Items)
                        {
                            // Add throws ArgumentException on a repeated id, so a client returned
                            // twice across chunks or pages would stop the build; ids the reader
                            // does not return are simply absent.
                            dictionary.Add(item.Id, item);
                        }
                    }
                    if (result.ContinuationToken != null)
                    {
                        continuationToken = result.ContinuationToken;
                        continue;
                    }

                    break;
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Maps program id to localized program name through the cached program query; empty input
        /// or an empty or null reply gives an empty map.
        /// </summary>
        private async Task<Dictionary<string, string>> GetProgramNameDicationaryAsync(IEnumerable<string> programIds, string language, CancellationToken cancellationToken = default)
        {
            var dictionary = new Dictionary<string, string>();

            if (programIds == null || !programIds.Any())
            {
                return dictionary;
            }

            var programs = await this.programQueryHandler.HandleAsync(new ProgramGetAllWithCacheQuery
            {
                Ids = programIds,
                Language = language
            }, cancellationToken).ConfigureAwait(false);
            if (programs == null || !programs.Any())
            {
                return dictionary;
            }

            foreach (var program in programs)
            {
                // A program id appearing twice in the reply makes Add throw, and ids the query
                // does not return stay missing, which the details handler then meets as a lookup
                // failure.
                dictionary.Add(program.Id, program.Name);
            }

            return dictionary;
        }
    }
}

/*
 * Answers appointment read queries: single lookups, filtered lists, first-match searches, detail
 * views and customer confirmation links. Appointments are read through IAppointmentReader, and
 * each model returned by the by-id, list and first-match queries is passed to
 * AppointmentPropertyCalculator first. The detail queries build on the plain ones, then join
 * client, account, appointment type and associate data from the other query handlers. The list
 * query rewrites its filter flags and date bounds in place before reading, and its non-paged form
 * drains every page by following continuation tokens. The confirmation URL query reuses the single
 * detail view and resolves a time zone from the client's linked account chain.
 */
using Bratalor.Insights.Cloud.Domain.Account;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Appointment.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Appointment.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using Bratalor.Insights.Cloud.Domain.Associate.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Queries
{
    public class AppointmentQueryHandler : IAppointmentQueryHandler
    {
        private readonly IAppointmentReader appointmentReader;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler;
        private readonly AppointmentPropertyCalculator appointmentPropertyCalculator;
        private readonly IAccountQueryHandler accountQueryHandler;
        /// <summary>
        /// Supplies the portal base URL and the salt passed to
        /// AppointmentConfirmationTokenCalculator when building confirmation links.
        /// </summary>
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;
        private readonly IAssociateQueryHandler associateQueryHandler;

        public AppointmentQueryHandler(IAppointmentReader appointmentReader, IClientQueryHandler clientQueryHandler, IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler, AppointmentPropertyCalculator appointmentPropertyCalculator, IAccountQueryHandler accountQueryHandler, ICustomerPortalConfiguration customerPortalConfiguration, IAssociateQueryHandler associateQueryHandler)
        {
            this.appointmentReader = appointmentReader;
            this.clientQueryHandler = clientQueryHandler;
            this.accountAppointmentSettingQueryHandler = accountAppointmentSettingQueryHandler;
            this.appointmentPropertyCalculator = appointmentPropertyCalculator;
            this.accountQueryHandler = accountQueryHandler;
            this.customerPortalConfiguration = customerPortalConfiguration;
            this.associateQueryHandler = associateQueryHandler;
        }

        /// <summary>
        /// Validates both ids, reads one appointment and runs the calculator on it, using the
        /// overload without a timestamp, unlike the list path.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var readResult = await this.appointmentReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            this.appointmentPropertyCalculator.AddProperties(readResult);

            return readResult;
        }

        /// <summary>
        /// Rewrites the filter object in place, then reads either one page or all pages. The two
        /// checks below reject false, so AllowPaymentRequest and InPaymentThreshold may each only
        /// be null (no filter) or true, and later checks reject both true together. Because the
        /// query is mutated, a caller reusing the same object afterwards sees the capped dates and
        /// forced flags.
        /// </summary>
        public async Task<PagedResult<AppointmentModel>> HandleAsync(AppointmentGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            if (query.AllowPaymentRequest == false)
            {
                throw new InvalidOperationException("AllowPaymentRequest false is not supported");
            }

            if (query.InPaymentThreshold == false)
            {
                throw new InvalidOperationException("InPaymentThreshold false is not supported");
            }

            // Captured once so that the date caps, the payment request cutoff and every calculator
            // call in this request use the same instant.
            var nowUtc = DateTime.UtcNow;

            if (query.InPaymentThreshold == true)
            {
                if (query.AllowPaymentRequest == true)
                {
                    throw new InvalidOperationException("AllowPaymentRequest as true and InPaymentThreshold as true cannot be used together.");
                }

                // Worked example: with nowUtc at 2 PM on day D, max is 2 PM on D+1; a
                // StartDateBefore of D+5 or null becomes 2 PM on D+1, a StartDateAfter of D+3 is
                // pulled back to 2 PM on D+1, and lower bounds already earlier than max are left
                // alone.
                var max = nowUtc.AddDays(1);

                // Cap the StartDate filters to max day so
                // we can query "upcoming" appointments within the threshold window
                if (query.StartDateAfter != null && query.StartDateAfter > max)
                {
                    query.StartDateAfter = max;
                }

                if (query.StartDateOnOrAfter != null && query.StartDateOnOrAfter > max)
                {
                    query.StartDateOnOrAfter = max;
                }

                // Unlike the lower bounds, a missing upper bound is filled in, so this branch
                // always leaves an upper StartDate limit no later than one day ahead.
                if (query.StartDateBefore == null || query.StartDateBefore > max)
                {
                    query.StartDateBefore = max;
                }
            }

            // Pins the query to non-archived, no-payment, non-free appointments with the same
            // one-day start cap as above; an explicit true for Archived, HasPayment,
            // HasPaymentRequestDate or Free throws rather than being overridden.
            if (query.AllowPaymentRequest == true)
            {
                if (query.Archived == true)
                {
                    throw new InvalidOperationException("AllowPaymentRequest as true and Archived as true cannot be used together.");
                }

                if (query.InPaymentThreshold == true)
                {
                    throw new InvalidOperationException("AllowPaymentRequest as true and InPaymentThreshold as true cannot be used together.");
                }

                // Set after the Archived check, so both an explicit false and null end up false.
                query.Archived = false;

                var max = nowUtc.AddDays(1);

                // Cap the StartDate filters to max day so
                // we can query "upcoming" appointments
                if (query.StartDateAfter != null && query.StartDateAfter > max)
                {
                    query.StartDateAfter = max;
                }

                if (query.StartDateOnOrAfter != null && query.StartDateOnOrAfter > max)
                {
                    query.StartDateOnOrAfter = max;
                }

                if (query.StartDateBefore == null || query.StartDateBefore > max)
                {
                    query.StartDateBefore = max;
                }

                if (query.HasPayment == true)
                {
                    throw new InvalidOperationException("AllowPaymentRequest as true and HasPayment as true cannot be used together.");
                }

                if (query.HasPaymentRequestDate == true)
                {
                    throw new InvalidOperationException("AllowPaymentRequest as true and HasPaymentRequestDate as true cannot be used together.");
                }

                // The cutoff is applied only when the caller left HasPaymentRequestDate unset; an
                // explicit false keeps the caller's setting and adds no cutoff. Example: with
                // nowUtc at 2 PM on day D, the cutoff is 2 PM on D-1.
                if (query.HasPaymentRequestDate == null)
                {
                    query.NoPaymentRequestDateOrBefore = nowUtc.AddDays(-1);
                }

                query.HasPayment = false;

                if (query.Free == true)
                {
                    throw new InvalidOperationException("AllowPaymentRequest as true and Free as true cannot be used together.");
                }

                query.Free = false;
            }

            // The paged branch returns the reader's page and continuation token unchanged apart
            // from the calculator pass; the non-paged branch collects every page and returns them
            // with a null token.
            if (query.Paged)
            {
                var result = await appointmentReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    foreach (var item in result.Items)
                    {
                        // Every item receives the same nowUtc captured above.
                        appointmentPropertyCalculator.AddProperties(item, nowUtc);
                    }
                }

                return result;
            }
            else
            {
                // GetAllAsync sets Paged to true on this same query object, so it reads true after
                // this call even though this branch was taken because it was false.
                var allItems = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

                var result = new PagedResult<AppointmentModel>()
                {
                    ContinuationToken = null,
                    Items = allItems ?? new List<AppointmentModel>()
                };

                if (result.Items != null && result.Items.Any())
                {
                    foreach (var item in result.Items)
                    {
                        appointmentPropertyCalculator.AddProperties(item, nowUtc);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Drains the reader page by page: each round replaces PageParameters with only the last
        /// continuation token, appends any items and stops when the reader returns a null token. An
        /// empty page that still carries a token keeps the loop going. Items accumulate in reader
        /// order with no de-duplication.
        /// </summary>
        private async Task<IEnumerable<AppointmentModel>> GetAllAsync(AppointmentGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var items = new List<AppointmentModel>();

            string continuationToken = null;
            // Forces paged reads for the loop below; the change is made on the caller's object and
            // stays after return.
            query.Paged = true;

            while (true)
            {
                // Only ContinuationToken is set in the new parameters, so no page size is
                // requested here.
                query.PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel()
                {
                    ContinuationToken = continuationToken,
                };

                var pageResult = await this.appointmentReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (pageResult.Items != null && pageResult.Items.Any())
                {
                    items.AddRange(pageResult.Items);
                }

                if (pageResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = pageResult.ContinuationToken;
            }

            return items;
        }

        /// <summary>
        /// Builds one detail view from lookups made in sequence: account, appointment (through the
        /// by-id handler, so the calculator runs), client, the account's appointment settings and,
        /// when assigned, the associate. A missing appointment type aborts with
        /// ObjectNotFoundException even though the appointment itself was found.
        /// </summary>
        public async Task<AppointmentWithDetailsModel> HandleAsync(AppointmentGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var account = await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.AccountId
            }).ConfigureAwait(false);

            var appointmentModel = await HandleAsync(new AppointmentGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }).ConfigureAwait(false);

            var baseResult = appointmentModel;

            var result = new AppointmentWithDetailsModel();
            result.Appointment = baseResult;

            var client = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = baseResult.ClientId
            }).ConfigureAwait(false);

            result.Client = MapToAppointmentClientSummary(client);
            result.Account = AccountMapper.Map(account);

            // Settings are fetched by the appointment's own AccountId, taken from the model
            // returned by the by-id read.
            var accountAppointmentSetting = await this.accountAppointmentSettingQueryHandler.HandleAsync(new AccountAppointmentSettingGetByIdQuery
            {
                Id = baseResult.AccountId
            }).ConfigureAwait(false);

            // SingleOrDefault throws if the settings hold two types with the same id; a null type
            // list yields null and falls into the not-found throw below.
            var typeModel = accountAppointmentSetting.AppointmentTypes?.SingleOrDefault(t => t.Id == baseResult.TypeId);

            if (typeModel == null)
            {
                throw new ObjectNotFoundException($"Appointment Type {baseResult.TypeId} not found");
            }

            result.Type = typeModel;

            // Associate stays null for an unassigned appointment; the lookup here is by associate
            // id alone.
            if (!string.IsNullOrEmpty(baseResult.AssociateId))
            {
                result.Associate = await this.associateQueryHandler
                    .HandleAsync(new AssociateGetByIdQuery { Id = baseResult.AssociateId })
                    .ConfigureAwait(false);
            }

            // The creator's display name is found by listing the account's associates whose UserId
            // matches the user who created the appointment; the first match wins, and no match
            // leaves CreatedByPersonName null.
            if (!string.IsNullOrEmpty(result.Appointment.AggregateInfo.CreatedByUserId))
            {
                var associatesPagedResult = await this.associateQueryHandler.HandleAsync(new AssociateGetAllQuery
                {
                    AccountId = account.Id,
                    UserId = result.Appointment.AggregateInfo.CreatedByUserId,
                    Paged = false
                }).ConfigureAwait(false);

                if (associatesPagedResult.Items.Any())
                {
                    result.CreatedByPersonName = associatesPagedResult.Items.FirstOrDefault().Name;
                }
            }

            return result;
        }


        /// <summary>
        /// Projects a full client onto the summary shape used in detail views. Linked and
        /// RemoteChildClientId both come from RemoteClient: a client with a remote client gives
        /// Linked true plus that remote id, otherwise false and null. A null client, person info or
        /// contact info maps to null.
        /// </summary>
        private AppointmentClientSummaryModel MapToAppointmentClientSummary(Client.Models.ClientModel client)
        {
            if (client == null)
            {
                return null;
            }

            return new AppointmentClientSummaryModel
            {
                Id = client.Id,
                PersonInfo = MapToAppointmentClientSummaryPersonInfo(client.PersonInfo),
                ContactInfo = MapToAppointmentClientSummaryContactInfo(client.ContactInfo),
                Linked = client.RemoteClient != null,
                RemoteChildClientId = client.RemoteClient?.Id
            };
        }

        private AppointmentClientSummaryContactInfoModel MapToAppointmentClientSummaryContactInfo(Client.Models.ClientContactInfoModel contactInfo)
        {
            if (contactInfo == null)
            {
                return null;
            }

            return new AppointmentClientSummaryContactInfoModel
            {
                Email = contactInfo.Email,
                Phone = contactInfo.Phone,
            };
        }

        /// <summary>
        /// Only Name is carried over into the summary.
        /// </summary>
        private AppointmentClientSummaryPersonInfoModel MapToAppointmentClientSummaryPersonInfo(Client.Models.ClientPersonInfoModel personInfo)
        {
            if (personInfo == null)
            {
                return null;
            }

            return new AppointmentClientSummaryPersonInfoModel
            {
                Name = personInfo.Name
            };
        }

        /// <summary>
        /// Detail version of the list query. It runs the list handler above, so all its flag rules
        /// and date caps apply and paging follows query.Query.Paged, then joins data fetched in
        /// bulk: one client query for the distinct client ids, one settings read and one unpaged
        /// list of all the account's associates. The underlying page's continuation token is passed
        /// through unchanged.
        /// </summary>
        public async Task<PagedResult<AppointmentWithDetailsModel>> HandleAsync(AppointmentGetAllWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The null-conditional chain hands a null wrapper or null inner query to the validator
            // as a null id instead of failing with a NullReferenceException on this line.
            RequiredStringValidator.Validate(query?.Query?.AccountId, nameof(query.Query.AccountId));

            var account = await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.Query.AccountId
            }).ConfigureAwait(false);
            var accountSummary = AccountMapper.Map(account);

            var result = new PagedResult<AppointmentWithDetailsModel>();

            var baseResult = await HandleAsync(query.Query).ConfigureAwait(false);

            result.ContinuationToken = baseResult.ContinuationToken;

            // An empty page still returns an empty list and the token, and skips all the joins.
            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                result.Items = new List<AppointmentWithDetailsModel>();
                return result;
            }

            // Example: appointments for clients A, B and A give the id list [A, B], so each client
            // is requested once.
            var allClientIds = baseResult.Items.Select(a => a.ClientId).Distinct().ToList();

            var clientsPagedResult = await this.clientQueryHandler.HandleAsync(new ClientGetAllQuery
            {
                AccountId = query.Query.AccountId,
                Ids = allClientIds,
                Paged = false
            }).ConfigureAwait(false);
            // ToDictionary throws on a duplicate client id, and the lookup in the item loop throws
            // KeyNotFoundException for any appointment whose client is absent from this result.
            var clientDictionary = clientsPagedResult.Items.ToDictionary(c => c.Id);

            var accountAppointmentSetting = await this.accountAppointmentSettingQueryHandler.HandleAsync(new AccountAppointmentSettingGetByIdQuery
            {
                Id = query.Query.AccountId
            }).ConfigureAwait(false);
            // A null type list becomes an empty dictionary, so every appointment then reaches the
            // not-found throw below.
            var appointmentTypeDictionary = accountAppointmentSetting.AppointmentTypes?.ToDictionary(a => a.Id) ?? new Dictionary<string, AccountAppointmentSettingAppointmentTypeModel>();

            var associatesResult = await this.associateQueryHandler.HandleAsync(new AssociateGetAllQuery
            {
                AccountId = query.Query.AccountId,
                Paged = false
            }).ConfigureAwait(false);
            // Holds every associate of the account; an appointment whose AssociateId is not among
            // them throws KeyNotFoundException at the lookup below.
            var associatesDictionary = associatesResult.Items.ToDictionary(a => a.Id);


            var items = new List<AppointmentWithDetailsModel>();

            foreach (var o in baseResult.Items)
            {
                var appointmentWithDetails = new AppointmentWithDetailsModel();
                appointmentWithDetails.Appointment = o;
                appointmentWithDetails.Client = MapToAppointmentClientSummary(clientDictionary[o.ClientId]);
                appointmentWithDetails.Account = accountSummary;

                // One unknown type id fails the whole page with ObjectNotFoundException.
                if (!appointmentTypeDictionary.ContainsKey(o.TypeId))
                {
                    throw new ObjectNotFoundException($"Appointment Type {o.TypeId} not found");
                }

                appointmentWithDetails.Type = appointmentTypeDictionary[o.TypeId];

                if (!string.IsNullOrEmpty(o.AssociateId))
                {
                    appointmentWithDetails.Associate = associatesDictionary[o.AssociateId];
                }

                // Unlike the bulk joins above, the creator name costs one associate query per
                // appointment that has a CreatedByUserId, and results are not shared between
                // appointments with the same creator.
                if (!string.IsNullOrEmpty(appointmentWithDetails.Appointment.AggregateInfo.CreatedByUserId))
                {
                    var associatesPagedResult = await this.associateQueryHandler.HandleAsync(new AssociateGetAllQuery
                    {
                        AccountId = account.Id,
                        UserId = appointmentWithDetails.Appointment.AggregateInfo.CreatedByUserId,
                        Paged = false
                    }).ConfigureAwait(false);

                    if (associatesPagedResult.Items.Any())
                    {
                        appointmentWithDetails.CreatedByPersonName = associatesPagedResult.Items.FirstOrDefault().Name;
                    }
                }

                items.Add(appointmentWithDetails);
            }

            result.Items = items;
            return result;
        }

        /// <summary>
        /// Returns the first appointment matching query.Query by requesting pages of at most one
        /// item. A page can be empty yet carry a continuation token, so the loop keeps following
        /// tokens until it finds an item or the reader returns no token, after which
        /// ObjectNotFoundException is thrown. query.Query.PageParameters is overwritten on the
        /// caller's object.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentGetFirstQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            string continuationToken = null;

            while (true)
            {
                query.Query.PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1,
                };

                var result = await this.appointmentReader.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    var firstItem = result.Items.First();
                    // Only the returned item goes through the calculator, using the overload
                    // without a shared timestamp.
                    this.appointmentPropertyCalculator.AddProperties(firstItem);
                    return firstItem;
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            throw new ObjectNotFoundException($"First Appointment not found");
        }

        /// <summary>
        /// Builds the customer portal link for confirming an appointment. It loads the full detail
        /// view first, so a missing appointment or appointment type fails here too. A link is
        /// issued only while confirmation has been requested and not yet given.
        /// </summary>
        public async Task<AppointmentConfirmationUrlModel> HandleAsync(AppointmentGetConfirmationUrlQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var appointment = await HandleAsync(new AppointmentGetByIdWithDetailsQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }).ConfigureAwait(false);

            if (appointment.Appointment.ConfirmationRequestDate == null)
            {
                throw new InvalidOperationException("Cannot get confirmation token url if the appointment confirmation not requested");
            }

            if (appointment.Appointment.ConfirmationDate != null)
            {
                throw new InvalidOperationException($"Cannot get confirmation token url if appointment is already confirmed");
            }

            // Computed from the account id, the appointment id and the configured salt.
            var confirmationToken = AppointmentConfirmationTokenCalculator.Calculate(query.AccountId, query.Id, customerPortalConfiguration.AppointmentConfirmationTokenSalt);

            // The time zone comes first from the account behind the client's remote link (or its
            // parent client's), otherwise from the account that owns the appointment; with neither
            // set, the request fails below.
            var remoteAccount = await GetRemoteAccountOfClientOrChildParent(appointment.Appointment.AccountId, appointment.Appointment.ClientId).ConfigureAwait(false);
            var timeZoneId = remoteAccount?.Settings?.TimeZoneId;

            if (string.IsNullOrEmpty(timeZoneId))
            {
                var srcAccount = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = query.AccountId }).ConfigureAwait(false);
                timeZoneId = srcAccount.Settings?.TimeZoneId;
            }

            if (string.IsNullOrEmpty(timeZoneId))
            {
                throw new InvalidOperationException("Cannot get confirmationurl without timeZoneId");
            }

            // Values are URL encoded, so reserved query characters in them are carried safely.
            var url = $"{customerPortalConfiguration.BaseUrl}/confirm-appointment" +
                $"?aid={Uri.EscapeDataString(query.AccountId)}&appointmentid={Uri.EscapeDataString(query.Id)}&token={Uri.EscapeDataString(confirmationToken)}" +
                $"&timezoneid={Uri.EscapeDataString(timeZoneId)}";

            return new AppointmentConfirmationUrlModel
            {
                Url = url
            };
        }

        /// <summary>
        /// Finds the account behind a client's remote link. When the client has a parent, only the
        /// parent's RemoteClient is consulted, so a child whose parent is unlinked yields null even
        /// if the child has its own remote client. The child's own link is used only when there is
        /// no parent or the parent lookup returns null.
        /// </summary>
        private async Task<Account.Models.AccountModel> GetRemoteAccountOfClientOrChildParent(string accountId, string clientId)
        {
            var client = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery { AccountId = accountId, Id = clientId }).ConfigureAwait(false);

            Client.Models.ClientModel parentClient = null;

            if (client.ParentId != null)
            {
                parentClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery { AccountId = accountId, Id = client.ParentId }).ConfigureAwait(false);
            }

            Account.Models.AccountModel remoteAccount = null;
            if (parentClient != null)
            {
                if (parentClient.RemoteClient != null)
                {
                    remoteAccount = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = parentClient.RemoteClient.AccountId }).ConfigureAwait(false);
                }
            }
            else if (client.RemoteClient != null)
            {
                remoteAccount = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = client.RemoteClient.AccountId }).ConfigureAwait(false);
            }

            return remoteAccount;
        }
    }
}

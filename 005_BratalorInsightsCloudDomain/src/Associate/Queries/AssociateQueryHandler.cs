/*
 * Answers read queries about associates, mostly by delegating to injected readers and then
 * joining, filtering or totalling what they return. Single-associate lookups go through the
 * validated by-id handler, and the detail, login-history, invitation and metric handlers build on
 * it. Unpaged list queries drain every page through private loops, then filter by the account's
 * appointment settings. Detail results attach accounts fetched in id chunks, and metrics combine
 * assigned and created appointments with the account's non-archived appointment types. The handler
 * keeps no mutable state between calls, but its paging helpers overwrite Paged and PageParameters
 * on the query objects they receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Account;
using Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using Bratalor.Insights.Cloud.Domain.Appointment.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Appointment.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using Bratalor.Insights.Cloud.Domain.Appointment.Queries;
using Bratalor.Insights.Cloud.Domain.Associate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Associate.Models;
using Bratalor.Insights.Cloud.Domain.Associate.Queries;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    /// <summary>
    /// Each HandleAsync overload serves one query type; the private helpers below do the page
    /// draining and per-appointment totals.
    /// </summary>
    public class AssociateQueryHandler : IAssociateQueryHandler
    {
        private readonly IAssociateReader associateReader;
        private readonly IAggregateEventReader aggregateEventReader;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        private readonly IAccountLoginReader accountLoginReader;
        /// <summary>
        /// Its TemplateVersion is passed to every account property calculation, so detail and list
        /// results use the same version.
        /// </summary>
        private readonly IPandaDocConfiguration pandaDocConfiguration;
        private readonly AccountPropertyCalculator accountPropertyCalculator;
        private readonly AssociateInvitationUrlCalculator associateInvitationUrlCalculator;
        private readonly IAppointmentReader appointmentReader;
        /// <summary>
        /// Used both for the associate list filters and for the appointment types in metrics.
        /// </summary>
        private readonly IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler;
        private readonly AppointmentPropertyCalculator appointmentPropertyCalculator;

        public AssociateQueryHandler(IAssociateReader associateReader, IAggregateEventReader aggregateEventReader,
            IAccountReader accountReader, IAdministratorReader administratorReader,
            IAccountLoginReader accountLoginReader, IPandaDocConfiguration pandaDocConfiguration,
            AccountPropertyCalculator accountPropertyCalculator,
            AssociateInvitationUrlCalculator associateInvitationUrlCalculator, IAppointmentReader appointmentReader,
            IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler, AppointmentPropertyCalculator appointmentPropertyCalculator)
        {
            this.associateReader = associateReader;
            this.aggregateEventReader = aggregateEventReader;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.accountLoginReader = accountLoginReader;
            this.pandaDocConfiguration = pandaDocConfiguration;
            this.accountPropertyCalculator = accountPropertyCalculator;
            this.associateInvitationUrlCalculator = associateInvitationUrlCalculator;
            this.appointmentReader = appointmentReader;
            this.accountAppointmentSettingQueryHandler = accountAppointmentSettingQueryHandler;
            this.appointmentPropertyCalculator = appointmentPropertyCalculator;
        }

        /// <summary>
        /// Every other handler here that needs one associate calls this overload, so all of them
        /// get the same non-empty Id check before the reader is hit.
        /// </summary>
        public async Task<AssociateModel> HandleAsync(AssociateGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.Id, "Id");

            return await associateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AssociateWithDetailModel> HandleAsync(AssociateGetByIdWithDetailsQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var associate = await HandleAsync(new AssociateGetByIdQuery {Id = query.Id}).ConfigureAwait(false);

            //Account
            var account = await accountReader.HandleAsync(new AccountGetByIdQuery {Id = associate.AccountId}).ConfigureAwait(false);
            // The account is enriched in place with properties computed against the current UTC
            // time before it is mapped, so the result depends on when the call runs.
            accountPropertyCalculator.AddProperties(account, DateTime.UtcNow, pandaDocConfiguration.TemplateVersion);

            return new AssociateWithDetailModel
            {
                Associate = associate,
                Account = AccountMapper.Map(account)
            };
        }

        /// <summary>
        /// A paged query goes straight to the reader, and this method applies neither appointment
        /// filter on that path. An unpaged query loads every page and then applies the
        /// HasNonArchivedAppointmentType and HasAvailability filters in memory, in that order.
        /// </summary>
        public async Task<PagedResult<AssociateModel>> HandleAsync(AssociateGetAllQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (query.Paged)
            {
                return await associateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }


            // Without an account or user id an unpaged query would drain the whole store, so one
            // of the two is required.
            if (String.IsNullOrEmpty(query.AccountId) && string.IsNullOrEmpty(query.UserId))
            {
                throw new ArgumentNullException("Either account id or user id is required if paged is false");
            }

            // An empty result skips both filter blocks below, so their AccountId checks only fire
            // when there are associates to filter.
            var associates = await GetAllAssociatesAsync(query, cancellationToken).ConfigureAwait(false) ?? new List<AssociateModel>();
            var result = new PagedResult<AssociateModel>
            {
                ContinuationToken = null,
                Items = associates
            };

            // Shared by both filter blocks so the account setting is fetched at most once per
            // call.
            AccountAppointmentSettingModel accountAppointmentSetting = null;

            // The filter is three-valued: null skips it, true keeps associates qualified for at
            // least one non-archived type, false keeps those qualified for none.
            if (query.HasNonArchivedAppointmentType != null && result.Items != null && result.Items.Any())
            {
                if (string.IsNullOrEmpty(query.AccountId))
                {
                    throw new InvalidOperationException("Cannot use HasNonArchivedAppointmentType without accountid");
                }

                accountAppointmentSetting = await accountAppointmentSettingQueryHandler.HandleAsync(
                    new AccountAppointmentSettingGetByIdQuery
                    {
                        Id = query.AccountId
                    }).ConfigureAwait(false);


                var associateIdsToKeep = new HashSet<string>();

                foreach (var associate in result.Items)
                {
                    // Example: type A is archived and lists associate x, type B is not archived
                    // and lists y; x gets false and y gets true. If the setting or its types are
                    // null, every associate gets false.
                    var hasNonArchivedAppointmentType = accountAppointmentSetting?.AppointmentTypes?
                        .Where(t => !t.Archived)
                        .Any(t => t.QualifiedAssociateIds?.Any(aid => aid == associate.Id) == true) == true;

                    if (query.HasNonArchivedAppointmentType == hasNonArchivedAppointmentType)
                    {
                        associateIdsToKeep.Add(associate.Id);
                    }
                }

                // Rebuilding from the original list keeps the reader's order rather than the
                // set's.
                result.Items = result.Items?
                    .Where(a => associateIdsToKeep.Contains(a.Id))
                    .ToList();
            }

            if (query.HasAvailability != null && result.Items != null && result.Items.Any())
            {
                if (string.IsNullOrEmpty(query.AccountId))
                {
                    throw new InvalidOperationException("Cannot use HasAvailability without accountid");
                }

                // Reuses the setting loaded by the first filter when both filters are requested.
                if (accountAppointmentSetting == null)
                {
                    accountAppointmentSetting = await accountAppointmentSettingQueryHandler.HandleAsync(
                        new AccountAppointmentSettingGetByIdQuery
                        {
                            Id = query.AccountId
                        }).ConfigureAwait(false);
                }

                var associateIdsToKeep = new HashSet<string>();

                foreach (var associate in result.Items)
                {
                    var hasAvailability = false;
                    // SingleOrDefault throws InvalidOperationException if two availability entries
                    // carry the same associate id; an associate with no entry keeps
                    // hasAvailability false.
                    var associateAvailability = accountAppointmentSetting?.AssociateAvailabilities?
                        .SingleOrDefault(a => a.Id == associate.Id)?.Availability;

                    if (associateAvailability != null)
                    {
                        // Availability means at least one day with a non-empty Blocks list or at
                        // least one custom opening. Example: days that all have empty or null
                        // blocks plus one custom opening give true.
                        hasAvailability = (associateAvailability?.Days?
                                              .Where(d => d.Blocks != null && d.Blocks.Any())
                                              .Any() == true)
                                          ||
                                          (associateAvailability?.CustomOpenings?.Any() == true);
                    }

                    if (query.HasAvailability == hasAvailability)
                    {
                        associateIdsToKeep.Add(associate.Id);
                    }
                }

                result.Items = result.Items?
                    .Where(a => associateIdsToKeep.Contains(a.Id))
                    .ToList();
            }

            return result;
        }

        /// <summary>
        /// Pages through the plain list handler, so the same filters and the AccountId or UserId
        /// rule apply; the continuation token is carried over unchanged.
        /// </summary>
        public async Task<PagedResult<AssociateWithDetailModel>> HandleAsync(AssociateGetAllWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var associates = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            var result = new PagedResult<AssociateWithDetailModel>
            {
                ContinuationToken = associates.ContinuationToken,
                Items = new List<AssociateWithDetailModel>()
            };

            if (associates.Items == null || !associates.Items.Any())
            {
                return result;
            }

            // The set removes duplicate account ids so each account is requested once even when
            // many associates share it.
            var accountIds = new HashSet<string>(associates.Items.Select(a => a.AccountId));
            var accounts = (await GetAllAccountsAsync(accountIds).ConfigureAwait(false)).ToDictionary(a => a.Id);

            var items = new List<AssociateWithDetailModel>();
            foreach (var associate in associates.Items)
            {
                // One missing account fails the whole request instead of dropping that associate.
                if (!accounts.ContainsKey(associate.AccountId))
                {
                    throw new ObjectNotFoundException($"Account {associate.AccountId} summary not found for the associate {associate.Id}");
                }

                items.Add(new AssociateWithDetailModel
                {
                    Account = AccountMapper.Map(accounts[associate.AccountId]),
                    Associate = associate
                });
            }

            result.Items = items;
            return result;
        }

        /// <summary>
        /// The aggregate event reader receives a delegate that loads the associate through the
        /// reader directly, together with the query's ordering and page parameters.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(AssociateGetAllEventsQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return await aggregateEventReader.GetAllAsync(
                    () => associateReader.HandleAsync(new AssociateGetByIdQuery { Id = query.Id }, cancellationToken),
                    query, query.OrderReversed, query.PageParameters, cancellationToken)
                .ConfigureAwait(false);

        }

        /// <summary>
        /// Loads the plain event page first, then enriches it through the account and administrator
        /// readers.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AssociateGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return await AggregateEventReaderExtensions
                .GetAllWithDetailsAsync(accountReader, administratorReader, result, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Login entries are keyed by user id, so the associate is resolved first and its UserId
        /// plus the caller's page parameters are passed on.
        /// </summary>
        public async Task<PagedResult<AccountLoginEntryModel>> HandleAsync(AssociateGetLoginHistoryQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await HandleAsync(new AssociateGetByIdQuery
            {
                Id = query.Id
            }).ConfigureAwait(false);

            var logins = await accountLoginReader.HandleAsync(
                new AccountGetAllAccountLoginQuery
                {
                    UserId = result.UserId,
                    PageParameters = query.PageParameters
                }).ConfigureAwait(false);

            return logins;
        }

        /// <summary>
        /// An invitation URL is only produced while the associate has no UserId; once a user is
        /// linked the handler throws ObjectNotFoundException.
        /// </summary>
        public async Task<AssociateInvitationUrlModel> HandleAsync(AssociateGetInvitationUrlQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await HandleAsync(new AssociateGetByIdQuery
            {
                Id = query.Id
            }).ConfigureAwait(false);

            if (!string.IsNullOrEmpty(result.UserId))
            {
                throw new ObjectNotFoundException("Associate already accepted the invitation");
            }

            var invitationUrl = associateInvitationUrlCalculator.Calculate(result);

            return new AssociateInvitationUrlModel { Url = invitationUrl };
        }

        /// <summary>
        /// Totals are built twice, once over all time and once over the last 30 days, from
        /// non-archived appointments in the given account.
        /// </summary>
        public async Task<AssociateMetricModel> HandleAsync(AssociateGetMetricByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.AccountId, "AccountId");
            RequiredStringValidator.Validate(query.Id, "Id");

            var associate = await HandleAsync(new AssociateGetByIdQuery
            {
                Id = query.Id
            });

            var assignedAppointments = await GetAllAppointmentsAsync(
                new AppointmentGetAllQuery
                {
                    AccountId = query.AccountId,
                    AssociateIds = new List<string> { query.Id },
                    Archived = false
                }, cancellationToken).ConfigureAwait(false);

            IEnumerable<AppointmentModel> createdAppointments = new List<AppointmentModel>();

            // Created appointments are looked up by the associate's user id, so an associate with
            // no linked user counts zero created.
            if (!String.IsNullOrEmpty(associate.UserId))
            {
                createdAppointments = await GetAllAppointmentsAsync(
                    new AppointmentGetAllQuery
                    {
                        AccountId = query.AccountId,
                        CreatedByUserId = associate.UserId,
                        Archived = false
                    }, cancellationToken).ConfigureAwait(false);
            }

            // The lower bound is fixed once, but the upper bound below reads DateTime.UtcNow each
            // time the lazy filter is evaluated.
            var thirtyDaysAgo = DateTime.UtcNow.AddDays(-30);

            // Assigned appointments count only if they start within the last 30 days and not in
            // the future. Example: now is day 40, so starts on days 10 to 40 qualify and day 41
            // does not.
            var assignedAppointments30DayPeriod = assignedAppointments.Where(a =>
                a.StartDate >= thirtyDaysAgo && a.StartDate <= DateTime.UtcNow);
            // Created appointments use creation date with no upper bound, unlike the assigned
            // window above.
            var createdAppointments30DayPeriod = createdAppointments.Where(a => a.AggregateInfo.CreatedDate >= thirtyDaysAgo);

            // Only non-archived types are loaded, so appointments of archived or unknown types
            // still count in the totals but get no per-type entry.
            var appointmentTypes = await accountAppointmentSettingQueryHandler.HandleAsync(new AccountAppointmentSettingGetAllAppointmentTypesQuery
            {
                Id = query.AccountId,
                Archived = false
            }, cancellationToken);

            var metric = new AssociateMetricModel
            {
                AccountId = query.AccountId,
                Id = query.Id,
                Appointments = GetAssociateMetricForAppointments(assignedAppointments, createdAppointments.Count(), appointmentTypes),
                AppointmentsLast30Days = GetAssociateMetricForAppointments(assignedAppointments30DayPeriod, createdAppointments30DayPeriod.Count(), appointmentTypes)
            };

            return metric;

        }

        /// <summary>
        /// Assigned comes from the appointments passed in, while Created is a count supplied by the
        /// caller. Payment status and revenue are computed from assigned appointments only.
        /// </summary>
        private AssociateMetricAppointmentModel GetAssociateMetricForAppointments(IEnumerable<AppointmentModel> assignedAppointments, int createdTotalCount,
            IEnumerable<AccountAppointmentSettingAppointmentTypeModel> appointmentTypes)
        {
            var result = new AssociateMetricAppointmentModel
            {
                Assigned = assignedAppointments.Count(),
                Created = createdTotalCount
            };

            var types = new Dictionary<string, AssociateMetricAppointmentTypeModel>();

            foreach (var appointment in assignedAppointments)
            {
                // Any appointment with a Payment counts as paid whatever its price; one without a
                // payment counts as unpaid only if its price is above zero. Example: prices 50
                // with payment, 30 without, 0 without give Assigned 3, Paid 1 with RevenuePaid 50,
                // and Unpaid 1 with RevenueUnpaid 30.
                if (appointment.Payment != null)
                {
                    result.Paid += 1;
                    result.RevenuePaid += appointment.Price;
                }
                else if (appointment.Price > 0)
                {
                    result.Unpaid += 1;
                    result.RevenueUnpaid += appointment.Price;
                }

                // The type list is scanned once per appointment.
                var appointmentType = appointmentTypes?.FirstOrDefault(appType => appType.Id == appointment.TypeId);
                if (appointmentType != null)
                {
                    // The first hit for a type creates its entry with Assigned 1, and later hits
                    // increment it.
                    if (types.ContainsKey(appointmentType.Id))
                    {
                        types[appointmentType.Id].Assigned += 1;
                    }
                    else
                    {
                        types.Add(appointmentType.Id, new AssociateMetricAppointmentTypeModel
                        {
                            Id = appointmentType.Id,
                            Name = appointmentType.Name,
                            Assigned = 1
                        });
                    }
                }
            }

            // Types with no assigned appointments in the set do not appear.
            result.Types = types.Values.ToList();

            return result;
        }

        /// <summary>
        /// Loads every page for the query and returns them as one list, then runs the property
        /// calculator on each appointment. It overwrites Paged and PageParameters on the query
        /// passed in.
        /// </summary>
        private async Task<IEnumerable<AppointmentModel>> GetAllAppointmentsAsync(AppointmentGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var appointments = new List<AppointmentModel>();
            var continuationToken = (string)null;

            query.Paged = true;

            while (true)
            {
                // Each request uses only the continuation token from the previous page; any other
                // page parameters on the incoming query are replaced.
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken
                };

                var paged = await appointmentReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (paged.Items != null && paged.Items.Any())
                {
                    appointments.AddRange(paged.Items);
                }

                // Only a null token ends the loop; an empty page with a token still leads to
                // another request.
                if (paged.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = paged.ContinuationToken;
            }

            foreach (var appointment in appointments)
            {
                appointmentPropertyCalculator.AddProperties(appointment);
            }

            return appointments;
        }

        /// <summary>
        /// Same page-draining loop as the appointment helper but without property calculation. It
        /// sets Paged to true on the caller's query object, so an unpaged list query is paged from
        /// here on.
        /// </summary>
        private async Task<IEnumerable<AssociateModel>> GetAllAssociatesAsync(AssociateGetAllQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var associates = new List<AssociateModel>();
            var continuationToken = (string)null;

            query.Paged = true;

            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken
                };

                var paged = await associateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (paged.Items != null && paged.Items.Any())
                {
                    associates.AddRange(paged.Items);
                }

                if (paged.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = paged.ContinuationToken;
            }

            return associates;
        }

        /// <summary>
        /// Fetches accounts for the given ids in groups produced by ChunkBy(400), draining every
        /// page of each group with up to 1000 items per page. An empty or null id list returns an
        /// empty list without calling the reader.
        /// </summary>
        private async Task<IEnumerable<AccountModel>> GetAllAccountsAsync(IEnumerable<string> accountIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            var accounts = new List<AccountModel>();

            if (accountIds == null || !accountIds.Any())
            {
                return accounts;
            }

            var chunks = accountIds.ChunkBy(400);

            foreach (var chunk in chunks)
            {
                // Each chunk starts its own paging from a null token; tokens are never shared
                // between chunks.
                var continuationToken = (string)null;

                while (true)
                {
                    var paged = await accountReader.HandleAsync(
                        new AccountGetAllQuery
                        {
                            Ids = chunk,
                            Paged = true,
                            PageParameters = new PageParametersModel
                            {
                                ContinuationToken = continuationToken,
                                MaxItemCount = 1000
                            }
                        }, cancellationToken).ConfigureAwait(false);

                    if (paged.Items != null && paged.Items.Any())
                    {
                        foreach (var accountModel in paged.Items)
                        {
                            // Each page's accounts get calculated properties before they are
                            // added, using the time at that moment, so pages may be computed
                            // against slightly different times.
                            accountPropertyCalculator.AddProperties(accountModel, DateTime.UtcNow, pandaDocConfiguration.TemplateVersion);
                        }

                        accounts.AddRange(paged.Items);
                    }

                    if (paged.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = paged.ContinuationToken;
                }
            }

            return accounts;
        }
    }
}

/*
 * Answers calendar queries for an account: it reads stored calendars and adds calculated
 * properties, lists their ids, and builds weekly events, weekly bookable time slots and per-month
 * day flags from appointment settings and booked appointments. The scheduling queries follow one
 * path. They load the account's appointment settings and the account, then fetch the non-archived
 * appointments in the requested UTC range. For each associate, GetSlots builds a grid of 15-minute
 * boolean slots that marks which times are open. The grid is then turned into opening events,
 * candidate start times or day markers, with local times shown in the query's time zone. The
 * literal id "owner" stands for the account owner, whose appointments carry a null AssociateId and
 * whose hours come from the account-level Availability.
 */
using System;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Models;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Appointment.Queries;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Associate.Queries;
using Bratalor.Insights.Cloud.Domain.Associate.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries
{
    /// <summary>
    /// Every slot grid here is a bool array in which index i covers the 15 minutes starting at
    /// rangeStart plus i times 15 minutes. True means bookable. Recurring and custom availability
    /// is read in the account's own time zone, while results are shown in the time zone named by
    /// the query.
    /// </summary>
    public class AccountCalendarQueryHandler : IAccountCalendarQueryHandler
    {
        private readonly IAccountCalendarReader accountCalendarReader;
        /// <summary>
        /// AddProperties fills calculated values into each model the reader returns. It changes the
        /// model it is given and does not return a new one.
        /// </summary>
        private readonly AccountCalendarPropertyCalculator accountCalendarPropertyCalculator;
        /// <summary>
        /// Maps a time zone id from a query or from account settings to the TimeZoneInfo passed to
        /// every TimeZoneConverter call below.
        /// </summary>
        private readonly IIANATimeZones ianaTimeZones;
        private readonly IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler;
        private readonly IAppointmentQueryHandler appointmentQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAssociateQueryHandler associateQueryHandler;

        public AccountCalendarQueryHandler(IAccountCalendarReader accountCalendarReader,
            AccountCalendarPropertyCalculator accountCalendarPropertyCalculator,
            IIANATimeZones ianaTimeZones,
            IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler,
            IAppointmentQueryHandler appointmentQueryHandler,
            IAccountReader accountReader,
            IAssociateQueryHandler associateQueryHandler)
        {
            this.accountCalendarReader = accountCalendarReader;
            this.accountCalendarPropertyCalculator = accountCalendarPropertyCalculator;
            this.ianaTimeZones = ianaTimeZones;
            this.accountAppointmentSettingQueryHandler = accountAppointmentSettingQueryHandler;
            this.appointmentQueryHandler = appointmentQueryHandler;
            this.accountReader = accountReader;
            this.associateQueryHandler = associateQueryHandler;
        }

        /// <summary>
        /// Returns the stored calendar after AddProperties has run on it, so callers always see the
        /// calculated values.
        /// </summary>
        public async Task<AccountCalendarModel> HandleAsync(AccountCalendarGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var model = await accountCalendarReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            accountCalendarPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Runs AddProperties on every item of the page in place. A null or empty Items list is
        /// returned unchanged.
        /// </summary>
        public async Task<PagedResult<AccountCalendarModel>> HandleAsync(AccountCalendarGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var models = await accountCalendarReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            if (models.Items != null && models.Items.Any())
            {
                foreach (AccountCalendarModel model in models.Items)
                {
                    accountCalendarPropertyCalculator.AddProperties(model);
                }
            }

            return models;
        }

        /// <summary>
        /// Collects the ids of every matching calendar by paging through the reader until no
        /// continuation token is left. The result is one unpaged list whose ContinuationToken is
        /// null.
        /// </summary>
        public async Task<PagedResult<string>> HandleAsync(AccountCalendarGetAllIdsQuery query, CancellationToken cancellationToken)
        {
            // The sub-query object is reused and changed on every page. When the caller supplied
            // query.Query, the caller's object ends up holding the last chunk and page parameters.
            var subQuery = query.Query ?? new AccountCalendarGetAllQuery();
            var ids = new List<string>();

            string continuationToken = null;
            // Requested ids are sent in groups of 100, so 250 ids make three reader passes of 100,
            // 100 and 50. With no ids there is a single null group, which runs one pass with no id
            // filter.
            var idChunks = (subQuery.Ids == null || !subQuery.Ids.Any()) ? new[] { (IEnumerable<string>)null } : subQuery.Ids.ChunkBy(100);
            foreach (var idChunk in idChunks)
            {
                // The continuation token is cleared when a group's last page is read, so each id
                // group starts from its first page.
                do
                {
                    // Each page asks for at most 1000 items and resumes from the token returned by
                    // the previous page.
                    subQuery.PageParameters = new PageParametersModel()
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    };
                    subQuery.Ids = idChunk;

                    var pagedResult = await accountCalendarReader.HandleAsync(subQuery, cancellationToken).ConfigureAwait(false);

                    if (pagedResult.Items != null && pagedResult.Items.Any())
                    {
                        ids.AddRange(pagedResult.Items.Select(x => x.Id));
                    }

                    // A null token means the current id group is finished. The token is reset so
                    // the next group does not resume from this group's last page.
                    if (pagedResult.ContinuationToken == null)
                    {
                        continuationToken = null;
                        break;
                    }

                    continuationToken = pagedResult.ContinuationToken;
                } while (true);
            }
            return new PagedResult<string>()
            {
                ContinuationToken = null,
                Items = ids
            };
        }

        /// <summary>
        /// Builds the events shown on a week view. It returns every matching appointment, plus the
        /// open stretches of each associate's availability, ordered by UTC start.
        /// </summary>
        public async Task<IEnumerable<AccountCalendarEventModel>> HandleAsync(AccountCalendarGetWeekEventsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.WeekId, nameof(query.WeekId));
            RequiredStringValidator.Validate(query.TimeZoneId, nameof(query.TimeZoneId));

            var accountAppointmentSetting = await accountAppointmentSettingQueryHandler
                .HandleAsync(new AccountAppointmentSettingGetByIdQuery
                {
                    Id = query.Id
                }).ConfigureAwait(false);

            var account = await accountReader.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.Id
            }).ConfigureAwait(false);

            // Requested associate ids are checked against the account before any data is read for
            // them. An unknown id throws ObjectNotFoundException.
            await ValidateQualifiedAssociateIdsAsync(query.AssociateIds, account.Id, cancellationToken).ConfigureAwait(false);

            var windowsTimeZone = ianaTimeZones.GetWindowsTimeZone(query.TimeZoneId);

            // WeekId is parsed and then marked Unspecified, so it is treated as a wall-clock
            // midnight in the query's time zone and not as UTC or server-local time.
            var localWeekStartDate = DateTime.Parse(query.WeekId);
            localWeekStartDate = DateTime.SpecifyKind(localWeekStartDate, DateTimeKind.Unspecified);

            // WeekId must be a bare date that falls on a Sunday. "2024-03-03T10:00" fails the time
            // check, and a Monday date fails the day check.
            if (localWeekStartDate.TimeOfDay != TimeSpan.Zero)
            {
                throw new ArgumentException("WeekId cannot contain time.");
            }

            if (localWeekStartDate.DayOfWeek != DayOfWeek.Sunday)
            {
                throw new ArgumentException("WeekId must be on a Sunday.");
            }

            // The week runs from local Sunday midnight up to, but not including, the next local
            // Sunday midnight. Both ends are converted to UTC separately.
            var localWeekEndDate = localWeekStartDate.AddDays(7);

            var utcWeekStartDate = TimeZoneConverter.ConvertToUtc(localWeekStartDate, windowsTimeZone);
            var utcWeekEndDate = TimeZoneConverter.ConvertToUtc(localWeekEndDate, windowsTimeZone);

            // Fetches every non-archived appointment that overlaps the week: it ends after the
            // week starts and starts before the week ends. An appointment running across the start
            // of the week is therefore still included and blocks its slots.
            var appointments = (await appointmentQueryHandler.HandleAsync(new AppointmentGetAllWithDetailsQuery
            {
                Query = new AppointmentGetAllQuery
                {
                    AccountId = query.Id,
                    Paged = false,
                    Sort = AppointmentSortEnum.StartDateDescending,
                    EndDateAfter = utcWeekStartDate,
                    StartDateBefore = utcWeekEndDate,
                    AssociateIds = query.AssociateIds,
                    Archived = false
                }
            }).ConfigureAwait(false)).Items;

            var appointmentEvents = new List<AccountCalendarEventModel>();

            // Each appointment becomes an event that keeps its UTC times and also carries those
            // times in the query's time zone.
            if (appointments != null && appointments.Any())
            {
                foreach (AppointmentWithDetailsModel appointment in appointments)
                {
                    var appointmentEvent = new AccountCalendarEventModel();
                    appointmentEvent.AppointmentDetails = appointment;
                    appointmentEvent.AssociateId = appointment.Appointment.AssociateId;
                    appointmentEvent.Type = AccountCalendarEventTypeEnum.Appointment;
                    appointmentEvent.UtcStartDate = appointment.Appointment.StartDate;
                    appointmentEvent.UtcEndDate = appointment.Appointment.EndDate;
                    appointmentEvent.LocalStartDate = TimeZoneConverter.ConvertToLocal(appointmentEvent.UtcStartDate, windowsTimeZone);
                    appointmentEvent.LocalEndDate = TimeZoneConverter.ConvertToLocal(appointmentEvent.UtcEndDate, windowsTimeZone);

                    appointmentEvents.Add(appointmentEvent);
                }
            }

            var calendarEvents = new List<AccountCalendarEventModel>();

            if (appointmentEvents != null && appointmentEvents.Any())
            {
                calendarEvents.AddRange(appointmentEvents);
            }

            // With no associate filter, the owner and every non-archived associate are included.
            // The expanded set is written back into query.AssociateIds, which the caller's object
            // then holds.
            if (query.AssociateIds == null || !query.AssociateIds.Any())
            {
                var associates = (await associateQueryHandler.HandleAsync(new AssociateGetAllQuery
                {
                    AccountId = query.Id,
                    Archived = false,
                    Paged = false
                }).ConfigureAwait(false)).Items;

                var associateIds = new HashSet<string>(new List<string> { "owner" });

                if (associates != null && associates.Any())
                {
                    associateIds.UnionWith(associates.Select(a => a.Id));
                }

                query.AssociateIds = associateIds;
            }

            foreach (string associateId in query.AssociateIds)
            {
                // The owner uses the account-level Availability, and an associate uses its entry
                // in AssociateAvailabilities. When no entry exists, availability is null, GetSlots
                // opens nothing, and that associate produces no openings.
                var availability = associateId == "owner" ? accountAppointmentSetting.Availability : accountAppointmentSetting.AssociateAvailabilities?.FirstOrDefault(a => a.Id == associateId)?.Availability;
                // Only this associate's appointments block its grid, and the owner matches
                // appointments with a null AssociateId. Availability is read in the account's time
                // zone, which GetSlots requires as a non-empty string. Opening events for the
                // owner get a null AssociateId.
                var openingEvents = GetOpeningEvents(windowsTimeZone, appointmentEvents.Where(a => IsAssociateIdMatch(a.AppointmentDetails.Appointment.AssociateId, associateId)).ToList(), availability, utcWeekStartDate, utcWeekEndDate, account.Settings?.TimeZoneId, associateId == "owner" ? null : associateId);
                if (openingEvents != null && openingEvents.Any())
                {
                    calendarEvents.AddRange(openingEvents);
                }
            }

            // Appointments and openings are merged into one list sorted by UTC start.
            return calendarEvents.OrderBy(e => e.UtcStartDate).ToList();
        }

        /// <summary>
        /// Matches an appointment to the associate whose grid is being built. "owner" matches only
        /// appointments with no AssociateId, and any other id must match exactly.
        /// </summary>
        private bool IsAssociateIdMatch(string appointmentAssociateId, string queryAssociateId)
        {
            if (queryAssociateId == "owner")
            {
                return appointmentAssociateId == null;
            }
            else
            {
                return appointmentAssociateId == queryAssociateId;
            }
        }

        /// <summary>
        /// Builds the bookable start times for one week and one appointment type. Results are
        /// grouped by local day, and starts shared by several associates are merged into one slot
        /// that lists all of them.
        /// </summary>
        public async Task<IEnumerable<AccountCalendarDayWithTimeSlotsModel>> HandleAsync(AccountCalendarGetWeekTimeSlotsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.WeekId, nameof(query.WeekId));
            RequiredStringValidator.Validate(query.TimeZoneId, nameof(query.TimeZoneId));
            RequiredStringValidator.Validate(query.TypeId, nameof(query.TypeId));

            var accountAppointmentSetting = await accountAppointmentSettingQueryHandler
                .HandleAsync(new AccountAppointmentSettingGetByIdQuery
                {
                    Id = query.Id
                }).ConfigureAwait(false);

            var account = await accountReader.HandleAsync(new AccountGetByIdQuery
            {
                Id = query.Id
            }).ConfigureAwait(false);

            await ValidateQualifiedAssociateIdsAsync(query.AssociateIds, account.Id, cancellationToken).ConfigureAwait(false);

            // The type must exist in the account's settings. If two types share the Id,
            // SingleOrDefault throws InvalidOperationException instead of picking one.
            var appointmentType = accountAppointmentSetting.AppointmentTypes?.SingleOrDefault(t => t.Id == query.TypeId);

            if (appointmentType == null)
            {
                throw new ObjectNotFoundException($"Appointment Type {query.TypeId} not found");
            }

            var windowsTimeZone = ianaTimeZones.GetWindowsTimeZone(query.TimeZoneId);

            DateTime localWeekStartDate;
            //read account calendar to find first with availability
            if (query.WeekId.ToLowerInvariant() == "FirstWithAvailability".ToLowerInvariant())
            {
                localWeekStartDate = await GetFirstWithAvailability(query, accountAppointmentSetting, account, windowsTimeZone).ConfigureAwait(false);
            }
            else if (query.WeekId.ToLowerInvariant() == "Current".ToLowerInvariant())
            {
                var current = TimeZoneConverter.ConvertToLocal(DateTime.UtcNow, windowsTimeZone);
                localWeekStartDate = current.StartOfWeek();
            }
            else
            {
                localWeekStartDate = DateTime.Parse(query.WeekId);
                localWeekStartDate = DateTime.SpecifyKind(localWeekStartDate, DateTimeKind.Unspecified);
            }

            // These checks also apply to the keyword results, so a week start from StartOfWeek or
            // GetFirstWithAvailability must still be a Sunday midnight or the call throws.
            if (localWeekStartDate.TimeOfDay != TimeSpan.Zero)
            {
                throw new ArgumentException("WeekId cannot contain time.");
            }

            if (localWeekStartDate.DayOfWeek != DayOfWeek.Sunday)
            {
                throw new ArgumentException("WeekId must be on a Sunday.");
            }

            var localWeekEndDate = localWeekStartDate.AddDays(7);


            var utcWeekStartDate = TimeZoneConverter.ConvertToUtc(localWeekStartDate, windowsTimeZone);
            var utcWeekEndDate = TimeZoneConverter.ConvertToUtc(localWeekEndDate, windowsTimeZone);

            // IdNotEqualTo leaves the appointment with RescheduleAppointmentId out of the blocking
            // set, so the time it currently holds still shows as open.
            var appointments = (await appointmentQueryHandler.HandleAsync(new AppointmentGetAllWithDetailsQuery
            {
                Query = new AppointmentGetAllQuery
                {
                    AccountId = query.Id,
                    Paged = false,
                    Sort = AppointmentSortEnum.StartDateDescending,
                    EndDateAfter = utcWeekStartDate,
                    StartDateBefore = utcWeekEndDate,
                    IdNotEqualTo = query.RescheduleAppointmentId,
                    AssociateIds = query.AssociateIds,
                    Archived = false
                }
            }).ConfigureAwait(false)).Items;

            var appointmentEvents = new List<AccountCalendarEventModel>();

            if (appointments != null && appointments.Any())
            {
                foreach (AppointmentWithDetailsModel appointment in appointments)
                {
                    var appointmentEvent = new AccountCalendarEventModel();
                    appointmentEvent.AppointmentDetails = appointment;
                    appointmentEvent.AssociateId = appointment.Appointment.AssociateId;
                    appointmentEvent.Type = AccountCalendarEventTypeEnum.Appointment;
                    appointmentEvent.UtcStartDate = appointment.Appointment.StartDate;
                    appointmentEvent.UtcEndDate = appointment.Appointment.EndDate;
                    appointmentEvent.LocalStartDate = TimeZoneConverter.ConvertToLocal(appointmentEvent.UtcStartDate, windowsTimeZone);
                    appointmentEvent.LocalEndDate = TimeZoneConverter.ConvertToLocal(appointmentEvent.UtcEndDate, windowsTimeZone);

                    appointmentEvents.Add(appointmentEvent);
                }
            }

            // Pre-seeds the seven local dates of the week, each with a null slot map. Only starts
            // that fall on one of these dates are kept later.
            var dayDictionary = new Dictionary<DateTime, Dictionary<DateTime, AccountCalendarDayTimeSlotModel>>();
            for (int i = 0; i < 7; i++)
            {
                dayDictionary.Add(localWeekStartDate.AddDays(i), null);
            }

            if (query.AssociateIds == null || !query.AssociateIds.Any())
            {
                var associates = (await associateQueryHandler.HandleAsync(new AssociateGetAllQuery
                {
                    AccountId = query.Id,
                    Archived = false,
                    Paged = false
                }).ConfigureAwait(false)).Items;

                var associateIds = new HashSet<string>(new List<string> { "owner" });
                if (associates != null && associates.Any())
                {
                    associateIds.UnionWith(associates.Select(a => a.Id));
                }

                query.AssociateIds = associateIds;
            }

            // The associates who may take this type are the owner when OwnerQualified is set, plus
            // any ids in QualifiedAssociateIds. Requested associates outside this set get no
            // slots.
            var qualifiedIds = new HashSet<string>();
            if (appointmentType.OwnerQualified)
            {
                qualifiedIds.UnionWith(new List<string> { "owner" });
            }
            if (appointmentType.QualifiedAssociateIds != null && appointmentType.QualifiedAssociateIds.Any())
            {
                qualifiedIds.UnionWith(appointmentType.QualifiedAssociateIds);
            }

            foreach (string associateId in query.AssociateIds)
            {
                //skip if not qualified for the appointment type
                if (!qualifiedIds.Contains(associateId))
                {
                    continue;
                }

                var availability = associateId == "owner" ? accountAppointmentSetting.Availability : accountAppointmentSetting.AssociateAvailabilities?.FirstOrDefault(a => a.Id == associateId)?.Availability;

                var associateAppointmentEvents = appointmentEvents.Where(a => IsAssociateIdMatch(a.AppointmentDetails.Appointment.AssociateId, associateId)).ToList();

                // The grid is extended past the week end by the duration minus 15 minutes, so a
                // start in the week's last slot can still be checked for a full run. With a
                // 60-minute duration the grid ends 45 minutes after the week. A start at 15
                // minutes before the week end then has its four slots inside the grid, but a start
                // at the week end itself does not.
                var slots = GetSlots(associateAppointmentEvents, availability, utcWeekStartDate, utcWeekEndDate.Add(appointmentType.Duration).AddMinutes(-15), account.Settings?.TimeZoneId);
                // Open runs shorter than the duration are closed first. GetUtcAppointmentSlots
                // then lists each remaining open index that begins a run long enough for the
                // duration.
                RemoveSlotsThatCannotSupportTheApppoinmentDuration(slots, utcWeekStartDate, appointmentType.Duration);
                var utcOpenings = GetUtcAppointmentSlots(slots, utcWeekStartDate, appointmentType.Duration);

                // Optimal starts are chosen against all fetched appointments, not just this
                // associate's. The client rules come from the account's Client settings: buffer
                // gap, earliest and latest.
                var utcOptimalStartDates = GetUtcOptimalAppointmentSlots(utcOpenings, appointmentType.Duration, accountAppointmentSetting.Client, appointmentEvents);

                var utcOptimalStartDateHashset = new HashSet<DateTime>();
                if (utcOptimalStartDates != null && utcOptimalStartDates.Any())
                {
                    utcOptimalStartDateHashset.UnionWith(utcOptimalStartDates);
                }

                foreach (DateTime utcOpening in utcOpenings)
                {
                    AccountCalendarDayTimeSlotModel slot = new AccountCalendarDayTimeSlotModel
                    {
                        AssociateIds = new List<string> { associateId },
                        IsOptimal = utcOptimalStartDateHashset.Contains(utcOpening)
                    };

                    // Client callers see only optimal starts. Other callers see every start that
                    // fits, with IsOptimal telling which ones a client would be offered.
                    if (slot.IsOptimal || !query.IsClient)
                    {
                        slot.UtcStartDate = utcOpening;
                        var localStartDate = TimeZoneConverter.ConvertToLocal(slot.UtcStartDate, windowsTimeZone);
                        slot.LocalStartTime = localStartDate.TimeOfDay;
                        // Slots are grouped by their local date and keyed by their full local
                        // start time. A start whose local date is outside the seeded week, which
                        // can happen in the extended tail, is dropped.
                        var localDate = localStartDate.Date;

                        if (dayDictionary.ContainsKey(localDate))
                        {
                            if (dayDictionary[localDate] == null)
                            {
                                dayDictionary[localDate] = new Dictionary<DateTime, AccountCalendarDayTimeSlotModel>();
                            }

                            // When another associate already has this local start, this associate
                            // is appended to a new copy of the id list. The merged slot becomes
                            // optimal if either entry was optimal, so a start optimal for any
                            // associate stays optimal.
                            if (dayDictionary[localDate].ContainsKey(localStartDate))
                            {
                                var associateIds = new List<string>(dayDictionary[localDate][localStartDate].AssociateIds);
                                associateIds.Add(associateId);
                                dayDictionary[localDate][localStartDate].AssociateIds = associateIds;

                                if (!dayDictionary[localDate][localStartDate].IsOptimal && slot.IsOptimal)
                                {
                                    dayDictionary[localDate][localStartDate].IsOptimal = true;
                                }
                            }
                            else
                            {
                                dayDictionary[localDate].Add(localStartDate, slot);
                            }
                        }
                    }
                }
            }

            if (!dayDictionary.Any())
            {
                return new List<AccountCalendarDayWithTimeSlotsModel>();
            }

            // Days are returned in date order with slots sorted by local time. A day with no slots
            // gets a null TimeSlots, not an empty list.
            var accountCalendarDays = dayDictionary.Select(e =>
            {
                var accountCalendarDay = new AccountCalendarDayWithTimeSlotsModel
                {
                    Date = e.Key,
                    TimeSlots = e.Value?.Values?.OrderBy(s => s.LocalStartTime)?.ToList()
                };
                return accountCalendarDay;
            }).OrderBy(d => d.Date).ToList();

            return accountCalendarDays;
        }

        /// <summary>
        /// Scans month by month from the current local month and returns the week start of the
        /// first day that has an opening for the requested type. If none is found, it returns the
        /// current local week start.
        /// </summary>
        private async Task<DateTime> GetFirstWithAvailability(AccountCalendarGetWeekTimeSlotsQuery query,
            AccountAppointmentSettingModel accountAppointmentSetting,
            AccountModel account,
            TimeZoneInfo windowsTimeZone)
        {
            var localToday = TimeZoneConverter.ConvertToLocal(DateTime.UtcNow, windowsTimeZone);
            var currentMonth = localToday.StartOfMonth();

            //default two years
            var maxMonth = currentMonth.AddYears(2);

            //if IsClient then check latest. IsClient is when this is used for scheduling an appointment
            if (query.IsClient)
            {
                // For client scheduling a positive Client.Latest can shorten the scan. For
                // example, when today plus Latest lands in the following month, the limit becomes
                // the month after that, so three months are scanned. A null Client makes the
                // lifted comparison false and keeps the two-year limit.
                if (accountAppointmentSetting.Client?.Latest > default(TimeSpan))
                {
                    var latestMonth = localToday.Add(accountAppointmentSetting.Client.Latest).StartOfMonth();
                    var latestPlusOneMonth = latestMonth.AddMonths(1);
                    if (latestPlusOneMonth < maxMonth)
                    {
                        maxMonth = latestPlusOneMonth;
                    }
                }
            }

            while (currentMonth <= maxMonth)
            {
                // The already-loaded settings and account are passed in so each month does not
                // load them again. MonthId is written with ToShortDateString and parsed back with
                // DateTime.Parse, both using the current culture.
                var monthDays = await GetMonthDaysAsync(new AccountCalendarGetMonthDaysQuery
                {
                    Id = query.Id,
                    IsClient = query.IsClient,
                    MonthId = currentMonth.ToShortDateString(),
                    TimeZoneId = query.TimeZoneId,
                    TypeId = query.TypeId,
                    RescheduleAppointmentId = query.RescheduleAppointmentId,
                    AssociateIds = query.AssociateIds
                }, accountAppointmentSetting, account).ConfigureAwait(false);

                if (monthDays != null && monthDays.Any())
                {
                    // Month days come back in ascending date order, so the first day with
                    // HasOpening is the earliest one. Past slots are already closed by GetSlots,
                    // so earlier days that have passed do not qualify.
                    foreach (var monthDay in monthDays)
                    {
                        if (monthDay.HasOpening)
                        {
                            return monthDay.Date.StartOfWeek();
                        }
                    }
                }

                currentMonth = currentMonth.AddMonths(1);
            }
            return localToday.StartOfWeek();
        }

        /// <summary>
        /// The public entry passes null settings and account, so GetMonthDaysAsync loads both
        /// itself.
        /// </summary>
        public async Task<IEnumerable<AccountCalendarDayModel>> HandleAsync(AccountCalendarGetMonthDaysQuery query, CancellationToken cancellationToken = default)
        {
            return await GetMonthDaysAsync(query, null, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the days of one local month that have an appointment or an opening. The settings
        /// and account are optional so GetFirstWithAvailability can reuse copies it has already
        /// loaded. Without TypeId any open slot counts as an opening; with TypeId only starts that
        /// fit the type's duration count, and for client callers only optimal ones.
        /// </summary>
        private async Task<IEnumerable<AccountCalendarDayModel>> GetMonthDaysAsync(AccountCalendarGetMonthDaysQuery query, AccountAppointmentSettingModel accountAppointmentSetting = null, AccountModel account = null, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.MonthId, nameof(query.MonthId));
            RequiredStringValidator.Validate(query.TimeZoneId, nameof(query.TimeZoneId));

            // Client callers must name an appointment type, because the client rules are applied
            // only to typed starts.
            if (query.IsClient && string.IsNullOrEmpty(query.TypeId))
            {
                throw new InvalidOperationException("If IsClient is true then TypeId is required");
            }

            if (accountAppointmentSetting == null)
            {
                accountAppointmentSetting = await accountAppointmentSettingQueryHandler
                    .HandleAsync(new AccountAppointmentSettingGetByIdQuery
                    {
                        Id = query.Id
                    }).ConfigureAwait(false);
            }

            if (account == null)
            {
                account = await accountReader.HandleAsync(new AccountGetByIdQuery
                {
                    Id = query.Id
                }).ConfigureAwait(false);
            }

            await ValidateQualifiedAssociateIdsAsync(query.AssociateIds, account.Id, cancellationToken).ConfigureAwait(false);

            AccountAppointmentSettingAppointmentTypeModel appointmentType = null;
            if (!string.IsNullOrEmpty(query.TypeId))
            {
                appointmentType = accountAppointmentSetting.AppointmentTypes?.SingleOrDefault(t => t.Id == query.TypeId);

                if (appointmentType == null)
                {
                    throw new ObjectNotFoundException($"Appointment Type {query.TypeId} not found");
                }
            }

            var windowsTimeZone = ianaTimeZones.GetWindowsTimeZone(query.TimeZoneId);

            // MonthId must parse to midnight on the first day of a month. It is read as a
            // wall-clock time in the query's time zone, like WeekId above.
            var localMonthStartDate = DateTime.Parse(query.MonthId);
            localMonthStartDate = DateTime.SpecifyKind(localMonthStartDate, DateTimeKind.Unspecified);

            if (localMonthStartDate.TimeOfDay != TimeSpan.Zero)
            {
                throw new ArgumentException("MonthId cannot contain time.");
            }

            if (localMonthStartDate.Day != 1)
            {
                throw new ArgumentException("MonthId must be the first day of the month.");
            }

            var localMonthEndDate = localMonthStartDate.AddMonths(1);

            // The month runs from local first-of-month midnight to the next month's first day.
            // Both bounds are converted to UTC, and those UTC bounds select the appointments and
            // size the grids.
            var utcMonthStartDate = TimeZoneConverter.ConvertToUtc(localMonthStartDate, windowsTimeZone);
            var utcMonthEndDate = TimeZoneConverter.ConvertToUtc(localMonthEndDate, windowsTimeZone);

            //get appointment for the month
            var appointments = (await appointmentQueryHandler.HandleAsync(new AppointmentGetAllWithDetailsQuery
            {
                Query = new AppointmentGetAllQuery
                {
                    AccountId = query.Id,
                    Paged = false,
                    Sort = AppointmentSortEnum.StartDateDescending,
                    EndDateAfter = utcMonthStartDate,
                    StartDateBefore = utcMonthEndDate,
                    IdNotEqualTo = query.RescheduleAppointmentId,
                    AssociateIds = query.AssociateIds,
                    Archived = false
                }
            }).ConfigureAwait(false)).Items;

            var appointmentEvents = new List<AccountCalendarEventModel>();

            if (appointments != null && appointments.Any())
            {
                foreach (AppointmentWithDetailsModel appointment in appointments)
                {
                    var appointmentEvent = new AccountCalendarEventModel();
                    appointmentEvent.AppointmentDetails = appointment;
                    appointmentEvent.AssociateId = appointment.Appointment.AssociateId;
                    appointmentEvent.Type = AccountCalendarEventTypeEnum.Appointment;
                    appointmentEvent.UtcStartDate = appointment.Appointment.StartDate;
                    appointmentEvent.UtcEndDate = appointment.Appointment.EndDate;
                    appointmentEvent.LocalStartDate = TimeZoneConverter.ConvertToLocal(appointmentEvent.UtcStartDate, windowsTimeZone);
                    appointmentEvent.LocalEndDate = TimeZoneConverter.ConvertToLocal(appointmentEvent.UtcEndDate, windowsTimeZone);

                    appointmentEvents.Add(appointmentEvent);
                }
            }

            //pick end date to use for openings query
            var slotRangeEnd = utcMonthEndDate;
            // With a type, the grid is extended by the duration minus 15 minutes for the same
            // reason as in the week query. Without a type it ends exactly at the month end.
            if (appointmentType != null)
            {
                slotRangeEnd = utcMonthEndDate.Add(appointmentType.Duration).AddMinutes(-15);
            }

            var daysWithOpeningsHashSet = new HashSet<DateTime>();
            var daysWithAppointmentsHashSet = new HashSet<DateTime>();

            if (query.AssociateIds == null || !query.AssociateIds.Any())
            {
                var associates = (await associateQueryHandler.HandleAsync(new AssociateGetAllQuery
                {
                    AccountId = query.Id,
                    Archived = false,
                    Paged = false
                }).ConfigureAwait(false)).Items;

                var associateIds = new HashSet<string>(new List<string> { "owner" });
                if (associates != null && associates.Any())
                {
                    associateIds.UnionWith(associates.Select(a => a.Id));
                }

                query.AssociateIds = associateIds;
            }

            // Stays empty when no type is given. It is only read inside the typed branch, so
            // untyped queries never skip an associate.
            var qualifiedIds = new HashSet<string>();
            if (appointmentType != null)
            {
                if (appointmentType.OwnerQualified)
                {
                    qualifiedIds.UnionWith(new List<string> { "owner" });
                }
                if (appointmentType.QualifiedAssociateIds != null && appointmentType.QualifiedAssociateIds.Any())
                {
                    qualifiedIds.UnionWith(appointmentType.QualifiedAssociateIds);
                }
            }

            foreach (string associateId in query.AssociateIds)
            {
                var availability = associateId == "owner" ? accountAppointmentSetting.Availability : accountAppointmentSetting.AssociateAvailabilities?.FirstOrDefault(a => a.Id == associateId)?.Availability;

                // The grid is built before the qualification check, so unqualified associates are
                // skipped only after their slots have been computed.
                var slots = GetSlots(appointmentEvents.Where(a => IsAssociateIdMatch(a.AppointmentDetails.Appointment.AssociateId, associateId)).ToList(), availability, utcMonthStartDate, slotRangeEnd, account.Settings?.TimeZoneId);

                //additional query if user wants to filter for specific appointment type
                if (appointmentType != null)
                {
                    //skip if not qualified for the appointment type
                    if (!qualifiedIds.Contains(associateId))
                    {
                        continue;
                    }

                    //remover slots that can't support appoint duration
                    RemoveSlotsThatCannotSupportTheApppoinmentDuration(slots, utcMonthStartDate, appointmentType.Duration);

                    //get utc start dates
                    var utcAppointmentSlotStartDates = GetUtcAppointmentSlots(slots, utcMonthStartDate, appointmentType.Duration);

                    //remove slots that are not optimal. optimal can be related to client only openings. 
                    if (utcAppointmentSlotStartDates != null && utcAppointmentSlotStartDates.Any())
                    {
                        // Only client callers are limited to optimal starts. Other callers count
                        // every start that fits the duration.
                        if (query.IsClient)
                        {
                            utcAppointmentSlotStartDates = GetUtcOptimalAppointmentSlots(utcAppointmentSlotStartDates, appointmentType.Duration, accountAppointmentSetting.Client, appointmentEvents);
                        }
                    }
                    if (utcAppointmentSlotStartDates != null && utcAppointmentSlotStartDates.Any())
                    {
                        foreach (var utcAppointmentSlotStartDate in utcAppointmentSlotStartDates)
                        {
                            // A day is marked by the local date of a start in the query's time
                            // zone, so a start late on one UTC day can mark the next local day.
                            var localSlotStartDate = TimeZoneConverter.ConvertToLocal(utcAppointmentSlotStartDate, windowsTimeZone);
                            daysWithOpeningsHashSet.Add(localSlotStartDate.Date);
                        }
                    }
                }
                else
                {
                    // Without a type, every open 15-minute slot marks the local date it starts on.
                    for (int i = 0; i < slots.Length; i++)
                    {
                        if (slots[i])
                        {
                            var localSlotDate = TimeZoneConverter.ConvertToLocal(utcMonthStartDate.AddMinutes(i * 15), windowsTimeZone);
                            daysWithOpeningsHashSet.Add(localSlotDate.Date);
                        }
                    }
                }
            }

            //get appointments days
            foreach (AccountCalendarEventModel appointment in appointmentEvents)
            {
                // Appointment days use the local start date computed earlier, so a multi-day
                // appointment marks only its first day.
                daysWithAppointmentsHashSet.Add(appointment.LocalStartDate.Date);
            }

            //add days to response handleing timezone alignment issue
            var days = new List<AccountCalendarDayModel>();
            // Only local dates inside the month are kept. Dates from the extended tail, or dates
            // shifted across the month edge by time zone conversion, are ignored here.
            for (DateTime day = localMonthStartDate; day < localMonthEndDate; day = day.AddDays(1))
            {
                var accountCalendarDay = new AccountCalendarDayModel();
                accountCalendarDay.Date = day;
                accountCalendarDay.HasAppointment = daysWithAppointmentsHashSet.Contains(day);
                accountCalendarDay.HasOpening = daysWithOpeningsHashSet.Contains(day);

                days.Add(accountCalendarDay);
            }

            // Days with neither flag are removed, so the result lists only marked days and may be
            // empty.
            days = days.Where(d => d.HasAppointment || d.HasOpening).ToList();

            return days;
        }

        /// <summary>
        /// Narrows ascending candidate starts to the ones a client would be offered. First it drops
        /// starts inside the buffer after an existing appointment, then it keeps a non-overlapping
        /// sequence spaced by the duration plus buffer, and finally it applies the earliest and
        /// latest limits measured from now. Any step that leaves nothing returns an empty list.
        /// </summary>
        private IEnumerable<DateTime> GetUtcOptimalAppointmentSlots(IEnumerable<DateTime> utcAppointmentSlots, TimeSpan duration, AccountAppointmentSettingClientModel client, List<AccountCalendarEventModel> appointmentEvents)
        {
            if (utcAppointmentSlots == null || !utcAppointmentSlots.Any())
            {
                return new List<DateTime>();
            }

            var nonBufferViolationUtcAppointmentSlots = GetNonBufferViolationUtcAppointmentSlots(utcAppointmentSlots, duration, appointmentEvents, client?.BufferGap);
            if (nonBufferViolationUtcAppointmentSlots == null || !nonBufferViolationUtcAppointmentSlots.Any())
            {
                return new List<DateTime>();
            }

            var nonOverlappingUtcAppointmentSlots = GetNonOverlappingUtcAppointmentSlots(nonBufferViolationUtcAppointmentSlots, duration, client?.BufferGap);
            if (nonOverlappingUtcAppointmentSlots == null || !nonOverlappingUtcAppointmentSlots.Any())
            {
                return new List<DateTime>();
            }

            if (client != null)
            {
                if (client.Earliest > TimeSpan.Zero)
                {
                    // For example, an Earliest of 24 hours keeps only starts at least 24 hours
                    // from the current UTC time. Zero or negative values apply no limit.
                    var earliestCutoff = DateTime.UtcNow.Add(client.Earliest);

                    nonOverlappingUtcAppointmentSlots = nonOverlappingUtcAppointmentSlots.Where(d => d >= earliestCutoff).ToList();
                }
            }

            if (nonOverlappingUtcAppointmentSlots == null || !nonOverlappingUtcAppointmentSlots.Any())
            {
                return new List<DateTime>();
            }

            if (client != null)
            {
                if (client.Latest > TimeSpan.Zero)
                {
                    // Latest is an exclusive upper bound. A start exactly at now plus Latest is
                    // dropped.
                    var latestCutoff = DateTime.UtcNow.Add(client.Latest);

                    nonOverlappingUtcAppointmentSlots = nonOverlappingUtcAppointmentSlots.Where(d => d < latestCutoff).ToList();
                }
            }

            return nonOverlappingUtcAppointmentSlots;
        }

        /// <summary>
        /// Drops any start that falls within the buffer gap following the end of any given
        /// appointment. For example, an appointment ending at 10:00 with a 30-minute gap rejects
        /// starts at 10:00 and 10:15 but allows 10:30. Only the time after an appointment is
        /// checked; the time before one is not.
        /// </summary>
        private IEnumerable<DateTime> GetNonBufferViolationUtcAppointmentSlots(IEnumerable<DateTime> utcAppointmentSlots, TimeSpan duration, List<AccountCalendarEventModel> appointmentEvents, TimeSpan? bufferGap)
        {
            if (utcAppointmentSlots == null || !utcAppointmentSlots.Any())
            {
                return new List<DateTime>();
            }

            // A missing, zero or negative gap, or an empty appointment list, returns the input
            // sequence itself without filtering.
            if (!bufferGap.HasValue || bufferGap.Value <= default(TimeSpan))
            {
                return utcAppointmentSlots;
            }

            // The gap must sit on the 15-minute grid, like the slots it is compared with.
            TimeSpanResolutionValidator.Validate15MinutesResolution(bufferGap.Value, nameof(bufferGap));

            if (appointmentEvents == null || !appointmentEvents.Any())
            {
                return utcAppointmentSlots;
            }

            var existingAppointmentEndDates = appointmentEvents.Select(e => e.UtcEndDate).OrderBy(d => d).ToList();
            var returnDate = new List<DateTime>();
            foreach (DateTime utcAppointmentSlot in utcAppointmentSlots)
            {
                bool violatesBuffer = false;
                foreach (DateTime appointmentEventEndDate in existingAppointmentEndDates)
                {
                    var afterBufferEndDate = appointmentEventEndDate.Add(bufferGap.Value);

                    if (utcAppointmentSlot >= appointmentEventEndDate && utcAppointmentSlot < afterBufferEndDate)
                    {
                        violatesBuffer = true;
                    }
                }

                if (!violatesBuffer)
                {
                    returnDate.Add(utcAppointmentSlot);
                }
            }

            return returnDate;
        }

        /// <summary>
        /// Greedily keeps starts that do not overlap the previous kept start plus its duration and
        /// gap, so the input must be in ascending order. With a 60-minute duration, a 15-minute gap
        /// and starts every 15 minutes from 9:00, it keeps 9:00 and 10:15, then 11:30 and so on.
        /// </summary>
        private IEnumerable<DateTime> GetNonOverlappingUtcAppointmentSlots(IEnumerable<DateTime> utcAppointmentSlots, TimeSpan duration, TimeSpan? bufferGap)
        {
            if (utcAppointmentSlots == null || !utcAppointmentSlots.Any())
            {
                return new List<DateTime>();
            }

            var returnMe = new List<DateTime>();


            DateTime? nextAvailableDate = null;

            foreach (DateTime utcAppointmentSlot in utcAppointmentSlots)
            {
                // A start is kept only when it is at or after nextAvailableDate. The first start
                // is always kept.
                if (nextAvailableDate != null && nextAvailableDate.Value > utcAppointmentSlot)
                {
                    continue;
                }

                returnMe.Add(utcAppointmentSlot);

                // A null gap spaces starts by the duration alone.
                if (!bufferGap.HasValue)
                {
                    nextAvailableDate = utcAppointmentSlot.Add(duration);
                }
                else
                {
                    nextAvailableDate = utcAppointmentSlot.Add(duration).Add(bufferGap.Value);
                }
            }

            return returnMe;
        }

        /// <summary>
        /// Lists the UTC start of every open slot that begins a run of open slots at least as long
        /// as the duration. The output is in ascending order. For example, with a 60-minute
        /// duration, slotsCount is 4, and an open run at indexes 10 to 15 yields starts at 10, 11
        /// and 12, while index 13 has only three slots left.
        /// </summary>
        private IEnumerable<DateTime> GetUtcAppointmentSlots(bool[] slots, DateTime utcStartDate, TimeSpan duration)
        {
            TimeSpanResolutionValidator.Validate15MinutesResolution(duration, nameof(duration));

            if (duration <= default(TimeSpan))
            {
                throw new ArgumentException("Appointment Duration must be greater than 0");
            }

            // The number of 15-minute slots the duration needs. For example, 90 minutes needs 6.
            // This relies on the duration being on the 15-minute grid.
            var slotsCount = Convert.ToInt32(duration.Ticks / TimeSpan.FromMinutes(15).Ticks);

            var slotStartDates = new List<DateTime>();

            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i])
                {
                    // Counts the open run that begins at i, including i itself, stopping at the
                    // first closed slot or the end of the array.
                    var validCount = 1;
                    while (i + validCount < slots.Length)
                    {
                        if (slots[i + validCount])
                        {
                            validCount++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (validCount >= slotsCount)
                    {
                        slotStartDates.Add(utcStartDate.AddMinutes((i * 15)));
                    }
                }
            }

            return slotStartDates;
        }

        /// <summary>
        /// Closes every whole run of open slots shorter than the duration, changing the array in
        /// place. For example, with a 60-minute duration, a run of three open slots between closed
        /// ones is set to false, while a run of five is left as is.
        /// </summary>
        private void RemoveSlotsThatCannotSupportTheApppoinmentDuration(bool[] slots, DateTime utcStartDate, TimeSpan duration)
        {
            TimeSpanResolutionValidator.Validate15MinutesResolution(duration, nameof(duration));

            if (duration <= default(TimeSpan))
            {
                throw new ArgumentException("Appointment Duration must be greater than 0");
            }

            var slotsCount = Convert.ToInt32(duration.Ticks / TimeSpan.FromMinutes(15).Ticks);

            // The index advances by hand: by one past a closed slot, or past a whole run at the
            // end of the body, so each run is measured once from its first slot.
            for (int i = 0; i < slots.Length;)
            {
                if (!slots[i])
                {
                    i++;
                    continue;
                }

                var validCount = 1;
                while (i + validCount < slots.Length)
                {
                    if (slots[i + validCount])
                    {
                        validCount++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (validCount < slotsCount)
                {
                    for (int j = 0; j < validCount; j++)
                    {
                        slots[i + j] = false;
                    }
                }

                // Jumps past the run just handled. The next index is either closed or beyond the
                // end of the array.
                i = i + validCount;
            }
        }

        /// <summary>
        /// Turns an associate's slot grid into opening events, one for each stretch of consecutive
        /// open slots. A stretch is cut at local midnight in the query's time zone, so an opening
        /// from 22:00 to 02:00 local becomes two events, 22:00 to 00:00 and 00:00 to 02:00.
        /// </summary>
        private IEnumerable<AccountCalendarEventModel> GetOpeningEvents(TimeZoneInfo windowsTimeZone, List<AccountCalendarEventModel> appointmentEvents, AccountAppointmentSettingAvailabilityModel availability, DateTime utcStartDate, DateTime utcEndDate, string accountSettingsTimeZoneId, string associateId)
        {
            var slots = GetSlots(appointmentEvents, availability, utcStartDate, utcEndDate, accountSettingsTimeZoneId);

            var openingEvents = new List<AccountCalendarEventModel>();
            DateTime? openingStartDate = null;

            for (int i = 0; i < slots.Length; i++)
            {
                var utcSlotstart = utcStartDate.AddMinutes(i * 15);
                var utcSlotEnd = utcSlotstart.AddMinutes(15);
                // The end of the current slot is converted to local time so the loop can tell
                // whether this slot closes a local day.
                var localSlotEnd = TimeZoneConverter.ConvertToLocal(utcSlotEnd, windowsTimeZone);

                if (!openingStartDate.HasValue && slots[i])
                {
                    openingStartDate = utcSlotstart;
                }

                if (openingStartDate.HasValue)
                {
                    // The open stretch is closed at the last slot of the grid, before a closed
                    // slot, or when this slot ends at local midnight. The next open slot then
                    // starts a new event.
                    if (i == slots.Length - 1 || !slots[i + 1] || localSlotEnd.TimeOfDay == TimeSpan.Zero)
                    {
                        var openingEvent = new AccountCalendarEventModel();
                        openingEvent.AppointmentDetails = null;
                        openingEvent.AssociateId = associateId;
                        openingEvent.Type = AccountCalendarEventTypeEnum.Opening;
                        openingEvent.UtcStartDate = openingStartDate.Value;
                        openingEvent.UtcEndDate = utcSlotEnd;
                        openingEvent.LocalStartDate = TimeZoneConverter.ConvertToLocal(openingEvent.UtcStartDate, windowsTimeZone);
                        openingEvent.LocalEndDate = TimeZoneConverter.ConvertToLocal(openingEvent.UtcEndDate, windowsTimeZone);

                        openingEvents.Add(openingEvent);

                        openingStartDate = null;
                    }
                }
            }

            return openingEvents;
        }

        /// <summary>
        /// Builds the open or closed grid for one associate over a UTC range. The steps run in
        /// order, and each later step overrides earlier ones: recurring weekly blocks open slots,
        /// custom openings open slots, exclusions close them, the given appointments close them,
        /// and any slot starting before now is closed.
        /// </summary>
        private bool[] GetSlots(List<AccountCalendarEventModel> appointmentEvents, AccountAppointmentSettingAvailabilityModel availability, DateTime utcStartDate, DateTime utcEndDate, string accountSettingsTimeZoneId)
        {
            RequiredStringValidator.Validate(accountSettingsTimeZoneId, nameof(accountSettingsTimeZoneId));

            // Both bounds must be on the 15-minute grid, start must be before end, and the range
            // may be at most 40 days.
            TimeSpanResolutionValidator.Validate15MinutesResolution(utcStartDate.TimeOfDay, nameof(utcStartDate));
            TimeSpanResolutionValidator.Validate15MinutesResolution(utcEndDate.TimeOfDay, nameof(utcEndDate));

            if (utcStartDate >= utcEndDate)
            {
                throw new InvalidOperationException("utcStartDate must be less than utcEndDate");
            }

            var range = utcEndDate - utcStartDate;
            if (range > TimeSpan.FromDays(40))
            {
                throw new InvalidOperationException("utcEndDate must be less that 40 after than utcStartDate");
            }

            // One slot per 15 minutes of the range. For example, a 7-day range gives 672 slots and
            // a 31-day range gives 2976.
            var slotCount = Convert.ToInt32((double)range.Ticks / TimeSpan.FromMinutes(15).Ticks);

            var slots = new bool[slotCount];

            //set everything to be closed
            for (int i = 0; i < slotCount; i++)
            {
                slots[i] = false;
            }

            if (availability != null)
            {
                // Availability times are wall-clock times in the account's own time zone, so they
                // are converted with that zone rather than the query's.
                var availabilityWindowsTimeZone = ianaTimeZones.GetWindowsTimeZone(accountSettingsTimeZoneId);

                SetAvailabilityDays(slots, availability?.Days, utcStartDate, utcEndDate, availabilityWindowsTimeZone);
                SetCustomOpenings(slots, availability?.CustomOpenings, utcStartDate, utcEndDate, availabilityWindowsTimeZone);
                BlockOutExclusions(slots, availability?.Exclusions, utcStartDate, utcEndDate, availabilityWindowsTimeZone);
            }

            BlockOutExistingAppointments(slots, utcStartDate, utcEndDate, appointmentEvents);

            BlockOutPastSlots(slots, utcStartDate);

            return slots;
        }

        /// <summary>
        /// Closes every slot whose start is earlier than the current UTC time. A slot that started
        /// a few minutes ago is therefore closed as well.
        /// </summary>
        private void BlockOutPastSlots(bool[] slots, DateTime utcStartDate)
        {
            var now = DateTime.UtcNow;
            for (int i = 0; i < slots.Length; i++)
            {
                var utcStartDateOffset = utcStartDate.AddMinutes(15 * i);
                if (utcStartDateOffset < now)
                {
                    slots[i] = false;
                }
            }
        }

        /// <summary>
        /// Closes the slots covered by each appointment. An appointment whose times are off the
        /// 15-minute grid, or whose end is not after its start, fails in SetOpening.
        /// </summary>
        private void BlockOutExistingAppointments(bool[] slots, DateTime utcStartDate, DateTime utcEndDate, IEnumerable<AccountCalendarEventModel> appointmentEvents)
        {
            if (appointmentEvents == null || !appointmentEvents.Any())
            {
                return;
            }

            foreach (var appointmentEvent in appointmentEvents)
            {
                SetOpening(slots, utcStartDate, utcEndDate, appointmentEvent.UtcStartDate, appointmentEvent.UtcEndDate, false);
            }
        }

        /// <summary>
        /// Exclusions are account-local start and end times that close every slot they cover inside
        /// the range.
        /// </summary>
        private void BlockOutExclusions(bool[] slots, IEnumerable<AccountAppointmentSettingAvailabilityExclusionModel> exclusions, DateTime utcStartDate, DateTime utcEndDate, TimeZoneInfo availabilityWindowsTimeZone)
        {
            if (exclusions == null || !exclusions.Any())
            {
                return;
            }

            foreach (var exclusion in exclusions)
            {
                var openingStartDateUtc = TimeZoneConverter.ConvertToUtc(exclusion.StartDate, availabilityWindowsTimeZone);
                var openingEndDateUtc = TimeZoneConverter.ConvertToUtc(exclusion.EndDate, availabilityWindowsTimeZone);

                SetOpening(slots, utcStartDate, utcEndDate, openingStartDateUtc, openingEndDateUtc, false);
            }
        }

        /// <summary>
        /// Custom openings are account-local start and end times that open every slot they cover
        /// inside the range. They run after the weekly blocks and before exclusions, so an
        /// exclusion wins over both.
        /// </summary>
        private void SetCustomOpenings(bool[] slots, IEnumerable<AccountAppointmentSettingAvailabilityCustomOpeningModel> customOpenings, DateTime utcStartDate, DateTime utcEndDate, TimeZoneInfo availabilityWindowsTimeZone)
        {
            if (customOpenings == null || !customOpenings.Any())
            {
                return;
            }

            foreach (var customOpening in customOpenings)
            {
                var openingStartDateUtc = TimeZoneConverter.ConvertToUtc(customOpening.StartDate, availabilityWindowsTimeZone);
                var openingEndDateUtc = TimeZoneConverter.ConvertToUtc(customOpening.EndDate, availabilityWindowsTimeZone);

                SetOpening(slots, utcStartDate, utcEndDate, openingStartDateUtc, openingEndDateUtc, true);
            }
        }

        /// <summary>
        /// Expands the recurring weekly blocks into concrete openings. For every Sunday from about
        /// a week before the range up to a week after it, it places each day's blocks in the
        /// account's time zone, converts them to UTC and opens the matching slots. Anything outside
        /// the range is clipped away by SetOpening.
        /// </summary>
        private void SetAvailabilityDays(bool[] slots, IEnumerable<AccountAppointmentSettingAvailabilityDayModel> availabilityDays, DateTime utcStartDate, DateTime utcEndDate, TimeZoneInfo availabilityWindowsTimeZone)
        {
            if (availabilityDays == null || !availabilityDays.Any())
            {
                return;
            }

            var weekDayEnumSunday = DateTime.SpecifyKind(DateTimeExtensions.StartOfWeek(utcStartDate), DateTimeKind.Utc);

            // When the Sunday found is less than a day after the range start, one more week is
            // added in front. Blocks from the previous week whose account-local times convert into
            // the range are then not missed.
            if (weekDayEnumSunday - utcStartDate < TimeSpan.FromDays(1)) //give some room for time zone context saving and retrieval
            {
                weekDayEnumSunday = weekDayEnumSunday.AddDays(-7);
            }

            //undo kind change becuase we are going to be adding time dictated by time zone
            weekDayEnumSunday = DateTime.SpecifyKind(weekDayEnumSunday, DateTimeKind.Unspecified);

            var upperLimitWeekDayEnumSunday = DateTime.SpecifyKind(DateTimeExtensions.StartOfWeek(utcEndDate).AddDays(7), DateTimeKind.Utc);
            // In the same way, one more week is added at the end when the range end is less than a
            // day past the Sunday after its own week.
            if (utcEndDate - upperLimitWeekDayEnumSunday < TimeSpan.FromDays(1)) //give some room for time zone context saving and retrieval
            {
                upperLimitWeekDayEnumSunday = upperLimitWeekDayEnumSunday.AddDays(7);
            }

            //undo kind change becuase we are going to be adding time dictated by time zone
            upperLimitWeekDayEnumSunday = DateTime.SpecifyKind(upperLimitWeekDayEnumSunday, DateTimeKind.Unspecified);

            for (DateTime day = weekDayEnumSunday; day <= upperLimitWeekDayEnumSunday; day = day.AddDays(7))
            {
                foreach (var availabilityDay in availabilityDays)
                {
                    if (availabilityDay.Blocks != null && availabilityDay.Blocks.Any())
                    {
                        // The day Id must be a DayOfWeek name, parsed without regard to case. For
                        // example, "monday" becomes Monday, 1 day after that Sunday. An unknown
                        // name makes Enum.Parse throw.
                        var weekDay = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), availabilityDay.Id, true);
                        var thisDay = day.AddDays((int)weekDay);

                        foreach (var availabilityDayBlock in availabilityDay.Blocks)
                        {
                            // Block Start and End are offsets from that day's local midnight. For
                            // example, 9:00 to 17:00 on Monday opens Monday 9:00 to 17:00 in the
                            // account's time zone.
                            var blockStartDate = thisDay + availabilityDayBlock.Start;
                            var blockEndDate = thisDay + availabilityDayBlock.End;

                            var openingStartDateUtc = TimeZoneConverter.ConvertToUtc(blockStartDate, availabilityWindowsTimeZone);
                            var openingEndDateUtc = TimeZoneConverter.ConvertToUtc(blockEndDate, availabilityWindowsTimeZone);

                            SetOpening(slots, utcStartDate, utcEndDate, openingStartDateUtc, openingEndDateUtc, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets every 15-minute slot that the opening covers to the given state, after clipping the
        /// opening to the grid's range. Openings entirely outside the range are ignored. For
        /// example, with the grid starting at 00:00, an opening from 09:00 to 10:30 sets indexes 36
        /// to 41.
        /// </summary>
        private void SetOpening(bool[] slots, DateTime slotsStartDate, DateTime slotsEndDate, DateTime openingStartDate, DateTime openingEndDate, bool state)
        {

            // Both ends must sit on the 15-minute grid, so the offset division below always lands
            // exactly on a slot index.
            TimeSpanResolutionValidator.Validate15MinutesResolution(openingStartDate.TimeOfDay, nameof(openingStartDate));
            TimeSpanResolutionValidator.Validate15MinutesResolution(openingEndDate.TimeOfDay, nameof(openingEndDate));

            if (openingStartDate >= openingEndDate)
            {
                throw new InvalidOperationException("openingStartDate must be less than openingEndDate");
            }

            //not our nrage
            if (openingStartDate >= slotsEndDate)
            {
                return;
            }

            //not our range
            if (openingEndDate <= slotsStartDate)
            {
                return;
            }

            //change opening to our range
            if (openingStartDate < slotsStartDate)
            {
                openingStartDate = slotsStartDate;
            }

            //change opening to our range
            if (openingEndDate > slotsEndDate)
            {
                openingEndDate = slotsEndDate;
            }

            for (DateTime slot = openingStartDate; slot < openingEndDate; slot = slot.AddMinutes(15))
            {
                var offset = slot - slotsStartDate;
                var slotOffset = Convert.ToInt32(offset.Ticks / TimeSpan.FromMinutes(15).Ticks);
                slots[slotOffset] = state;
            }
        }

        /// <summary>
        /// Checks that every requested associate id is "owner" or an id returned for the account.
        /// The first unknown id throws ObjectNotFoundException, and a null or empty list passes
        /// without a lookup.
        /// </summary>
        private async Task ValidateQualifiedAssociateIdsAsync(IEnumerable<string> associateIds, string accountId, CancellationToken cancellationToken)
        {
            if (associateIds == null || !associateIds.Any())
            {
                return;
            }

            // This lookup sets no Archived filter, unlike the associate lists built in the query
            // handlers, which pass Archived = false.
            var associates = (await associateQueryHandler.HandleAsync(new AssociateGetAllQuery
            {
                AccountId = accountId,
                Paged = false
            }).ConfigureAwait(false)).Items;

            var allAssociateIds = new HashSet<string>(new List<string> { "owner" });

            if (associates != null && associates.Any())
            {
                allAssociateIds.UnionWith(associates.Select(a => a).ToList().Select(x => x.Id));
            }

            foreach (var associateId in associateIds)
            {
                if (!allAssociateIds.Contains(associateId))
                {
                    throw new ObjectNotFoundException($"Associate {associateId} not belongs to the account {accountId}");
                }
            }
        }
    }
}

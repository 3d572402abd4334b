/*
 * Builds and refreshes an account's ICS calendar files: one for appointments with no associate and
 * one per unarchived associate, holding the account's unarchived appointments that start within
 * the last 90 days. The add handler gives every file a fresh id, writes all file bytes and then
 * inserts the aggregate. The update handler loads the aggregate, reuses stored file ids, adds ids
 * for new associates, rewrites every file and clears the dirty flag. The dirty-flag handler only
 * saves the flag and retries conflicts when setting it. Both load-based handlers fall back to the
 * add handler when no calendar exists, and returned models get their URLs from the property
 * calculator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Models;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using Bratalor.Insights.Cloud.Domain.Appointment.Queries;
using Bratalor.Insights.Cloud.Domain.Associate.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands
{
    public class AccountCalendarCommandHandler : IAccountCalendarCommandHandler
    {
        private readonly IAccountCalendarRepository accountCalendarRepository;
        private readonly IAccountCalendarQueryHandler accountCalendarQueryHandler;
        /// <summary>
        /// Runs after insert or update to put file URLs on the model that is returned.
        /// </summary>
        private readonly AccountCalendarPropertyCalculator accountCalendarPropertyCalculator;
        private readonly IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler;
        private readonly IAppointmentQueryHandler appointmentQueryHandler;
        /// <summary>
        /// Turns a sequence of appointments into ICS file bytes; it is called once for the owner
        /// file and once per associate.
        /// </summary>
        private readonly ICalendarIcsGenerator calendarIcsGenerator;
        /// <summary>
        /// Receives ICS bytes keyed by file id; the update handler writes to the same ids again on
        /// every refresh.
        /// </summary>
        private readonly IAccountCalendarIcsFilesRepository accountCalendarIcsFilesRepository;
        private readonly IAssociateQueryHandler associateQueryHandler;

        public AccountCalendarCommandHandler(IAccountCalendarRepository accountCalendarRepository, IAccountCalendarQueryHandler accountCalendarQueryHandler,
            AccountCalendarPropertyCalculator accountCalendarPropertyCalculator, IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler,
            IAppointmentQueryHandler appointmentQueryHandler, ICalendarIcsGenerator calendarIcsGenerator, IAccountCalendarIcsFilesRepository accountCalendarIcsFilesRepository,
            IAssociateQueryHandler associateQueryHandler)
        {
            this.accountCalendarRepository = accountCalendarRepository;
            this.accountCalendarQueryHandler = accountCalendarQueryHandler;
            this.accountCalendarPropertyCalculator = accountCalendarPropertyCalculator;
            this.accountAppointmentSettingQueryHandler = accountAppointmentSettingQueryHandler;
            this.appointmentQueryHandler = appointmentQueryHandler;
            this.calendarIcsGenerator = calendarIcsGenerator;
            this.accountCalendarIcsFilesRepository = accountCalendarIcsFilesRepository;
            this.associateQueryHandler = associateQueryHandler;
        }

        /// <summary>
        /// Creates the calendar for the account whose id is the identifier's id. All file bytes are
        /// written before the aggregate is inserted, so if the insert fails, the written files stay
        /// stored with no aggregate recording their ids.
        /// </summary>
        public async Task<AccountCalendarModel> HandleAsync(AccountCalendarCommand<AccountCalendarAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The add request carries no fields, but a null request is still rejected.
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            AccountAppointmentSettingModel accountAppointmentSettingModel =
                await accountAppointmentSettingQueryHandler.HandleAsync(new AccountAppointmentSettingGetByIdQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

            // Unpaged query for the account's non-archived associates, so that each of them is
            // visited below.
            var associatesPagedResultTask = associateQueryHandler.HandleAsync(new Associate.Queries.AssociateGetAllQuery
            {
                AccountId = command.Identifier.Id,
                Archived = false,
                Paged = false
            }).ConfigureAwait(false);

            // The associate query is awaited before the appointment query is started, so the two
            // run one after the other.
            var associates = (await associatesPagedResultTask).Items;

            // The cutoff is 90 days before the current UTC time; for example, a run on day 100
            // fetches appointments starting on or after day 10.
            var appointmentWithDetailsTask = appointmentQueryHandler.HandleAsync(new AppointmentGetAllWithDetailsQuery
            {
                Query = new AppointmentGetAllQuery
                {
                    Archived = false,
                    Paged = false,
                    StartDateOnOrAfter = DateTime.UtcNow.AddDays(-90),
                    AccountId = command.Identifier.Id
                }
            }).ConfigureAwait(false);

            var appointmentsWithDetails = (await appointmentWithDetailsTask).Items;

            var appointmentWithDetailsDictionary = new Dictionary<string, IEnumerable<AppointmentWithDetailsModel>>();
            //Separate all of the appointments by associates and owner
            foreach (var appointmentWithDetail in appointmentsWithDetails)
            {
                // Appointments with a null or empty AssociateId go under the key "owner"; an
                // associate whose id is literally "owner" would share that bucket.
                var dictionaryKey = !string.IsNullOrEmpty(appointmentWithDetail.Appointment.AssociateId) ? appointmentWithDetail.Appointment.AssociateId : "owner";
                if (!appointmentWithDetailsDictionary.ContainsKey(dictionaryKey))
                {
                    appointmentWithDetailsDictionary.Add(dictionaryKey, new List<AppointmentWithDetailsModel>());
                }

                // Each append copies the bucket with ToList, adds the item and stores the new list
                // back. Three appointments for one associate copy the bucket three times and end
                // as a list of three.
                var list = appointmentWithDetailsDictionary[dictionaryKey].ToList();
                list.Add(appointmentWithDetail);
                appointmentWithDetailsDictionary[dictionaryKey] = list;
            }

            // A fresh id for the owner ICS file, created with Dirty false because the file is
            // written just below.
            string accountIcsGuidId = GuidId.GetNewId();
            AccountCalendarAggregate accountCalendarAggregate = new AccountCalendarAggregate(command.Identifier, new AccountCalendarAddForAggregateRequest
            {
                IcsFile = new AccountCalendarCreateIcsFileRequest
                {
                    Dirty = false,
                    Id = accountIcsGuidId
                }
            });
            // The owner file is built from the "owner" bucket, or from an empty list when every
            // appointment has an associate, so the owner file is written in both cases.
            byte[] accountCalendarIcsFileBytes = calendarIcsGenerator.GetAsBytes(appointmentWithDetailsDictionary.ContainsKey("owner")
                ? appointmentWithDetailsDictionary["owner"]
                : new List<AppointmentWithDetailsModel>());
            await accountCalendarIcsFilesRepository.UpsertAsync(accountIcsGuidId, accountCalendarIcsFileBytes).ConfigureAwait(false);
            // Every associate gets a new file id recorded in the aggregate and a written file,
            // even one with no appointments.
            foreach (var associate in associates)
            {
                string associateIcsGuidId = GuidId.GetNewId();
                accountCalendarAggregate.Apply(new AccountCalendarAddAssociateIcsFileRequest
                {
                    IcsFileId = associateIcsGuidId,
                    Id = associate.Id
                });
                byte[] associateIcsFileBytes = calendarIcsGenerator.GetAsBytes(appointmentWithDetailsDictionary.ContainsKey(associate.Id)
                    ? appointmentWithDetailsDictionary[associate.Id]
                    : new List<AppointmentWithDetailsModel>());
                await accountCalendarIcsFilesRepository.UpsertAsync(associateIcsGuidId, associateIcsFileBytes).ConfigureAwait(false);
            }

            // The aggregate is inserted under the command's creating user, and only the returned
            // model gets its URLs.
            AccountCalendarModel model = await accountCalendarRepository.InsertAsync(accountCalendarAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            accountCalendarPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Regenerates every file of an existing calendar while keeping the stored file ids, so
        /// URLs built from those ids stay the same.
        /// </summary>
        public async Task<AccountCalendarModel> HandleAsync(AccountCalendarCommand<AccountCalendarUpdateIcsFileRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            command.Identifier.ETag = null;
            AggregateWithMetadata<AccountCalendarAggregate> accountCalendarAggregateWithMetadata;
            try
            {
                // A missing calendar surfaces from LoadAsync as ObjectNotFoundException.
                accountCalendarAggregateWithMetadata = await accountCalendarRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                // The add handler builds the calendar from scratch and its model is returned; the
                // cancellation token is not passed on to it.
                return await HandleAsync(new AccountCalendarCommand<AccountCalendarAddRequest>(new AccountCalendarIdentifier(command.Identifier.Id), new AccountCalendarAddRequest(), command.CreatedByUserId)).ConfigureAwait(false);
            }

            var associatesPagedResultTask = associateQueryHandler.HandleAsync(new Associate.Queries.AssociateGetAllQuery
            {
                AccountId = command.Identifier.Id,
                Archived = false,
                Paged = false
            }).ConfigureAwait(false);

            var associates = (await associatesPagedResultTask).Items;

            var appointmentWithDetailsTask = appointmentQueryHandler.HandleAsync(new AppointmentGetAllWithDetailsQuery
            {
                Query = new AppointmentGetAllQuery
                {
                    Archived = false,
                    Paged = false,
                    StartDateOnOrAfter = DateTime.UtcNow.AddDays(-90),
                    AccountId = command.Identifier.Id
                }
            }).ConfigureAwait(false);

            var appointmentsWithDetails = (await appointmentWithDetailsTask).Items;

            var appointmentWithDetailsDictionary = new Dictionary<string, IEnumerable<AppointmentWithDetailsModel>>();
            //Separate all of the appointments by associates and owner
            foreach (var appointmentWithDetail in appointmentsWithDetails)
            {
                var dictionaryKey = !string.IsNullOrEmpty(appointmentWithDetail.Appointment.AssociateId) ? appointmentWithDetail.Appointment.AssociateId : "owner";
                if (!appointmentWithDetailsDictionary.ContainsKey(dictionaryKey))
                {
                    appointmentWithDetailsDictionary.Add(dictionaryKey, new List<AppointmentWithDetailsModel>());
                }

                var list = appointmentWithDetailsDictionary[dictionaryKey].ToList();
                list.Add(appointmentWithDetail);
                appointmentWithDetailsDictionary[dictionaryKey] = list;
            }

            byte[] accountCalendarIcsFileBytes = calendarIcsGenerator.GetAsBytes(appointmentWithDetailsDictionary.ContainsKey("owner")
                ? appointmentWithDetailsDictionary["owner"]
                : new List<AppointmentWithDetailsModel>());
            // The owner file is rewritten under the id already stored in the aggregate.
            await accountCalendarIcsFilesRepository.UpsertAsync(accountCalendarAggregateWithMetadata.Aggregate.IcsFile.Id, accountCalendarIcsFileBytes).ConfigureAwait(false);

            // Existing associate entries are keyed by associate id, and a null collection becomes
            // an empty dictionary so that every associate counts as new. ToDictionary throws if
            // two entries share an associate id.
            var aggregateAssociateIcsFilesDictionary = accountCalendarAggregateWithMetadata.Aggregate.AssociateIcsFiles?.ToDictionary(a => a.Id) ?? new Dictionary<string, AccountCalendarAssociateIcsFileEntity>();
            foreach (var associate in associates)
            {
                string associateIcsGuidId;
                // Associates with no entry get a new file id applied to the aggregate, while known
                // associates reuse their stored IcsFileId. Entries for associates the query no
                // longer returns are left in place.
                if (!aggregateAssociateIcsFilesDictionary.ContainsKey(associate.Id))
                {
                    associateIcsGuidId = GuidId.GetNewId();
                    accountCalendarAggregateWithMetadata.Aggregate.Apply(new AccountCalendarAddAssociateIcsFileRequest
                    {
                        IcsFileId = associateIcsGuidId,
                        Id = associate.Id
                    });
                }
                else
                {
                    associateIcsGuidId = aggregateAssociateIcsFilesDictionary[associate.Id].IcsFileId;
                }

                byte[] associateIcsFileBytes = calendarIcsGenerator.GetAsBytes(appointmentWithDetailsDictionary.ContainsKey(associate.Id)
                    ? appointmentWithDetailsDictionary[associate.Id]
                    : new List<AppointmentWithDetailsModel>());
                await accountCalendarIcsFilesRepository.UpsertAsync(associateIcsGuidId, associateIcsFileBytes).ConfigureAwait(false);
            }

            // The dirty flag is cleared only after all files are rewritten; it is applied even if
            // it is already false.
            accountCalendarAggregateWithMetadata.Aggregate.Apply(new AccountCalendarChangeIcsFileDirtyRequest
            {
                Dirty = false
            });
            AccountCalendarModel model = await accountCalendarRepository.UpdateAsync(accountCalendarAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            accountCalendarPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Records whether the account's ICS files need regenerating, and returns without saving
        /// when the stored flag already matches the request.
        /// </summary>
        public async Task HandleAsync(AccountCalendarCommand<AccountCalendarChangeIcsFileDirtyRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            command.Identifier.ETag = null;
            AggregateWithMetadata<AccountCalendarAggregate> accountCalendarAggregateWithMetadata;
            try
            {
                accountCalendarAggregateWithMetadata = await accountCalendarRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                // A missing calendar is created instead, with fresh files and Dirty false, and the
                // requested flag is not applied to it.
                await HandleAsync(new AccountCalendarCommand<AccountCalendarAddRequest>(new AccountCalendarIdentifier(command.Identifier.Id), new AccountCalendarAddRequest(), command.CreatedByUserId)).ConfigureAwait(false);
                return;
            }

            if (accountCalendarAggregateWithMetadata.Aggregate.IcsFile.Dirty == command.Request.Dirty)
            {
                return;
            }

            accountCalendarAggregateWithMetadata.Aggregate.Apply(command.Request);
            // Counts save conflicts. If every save conflicts, the loop makes five UpdateAsync
            // calls with four one-second waits between them, then stops without saving; other
            // exceptions propagate.
            var insertTries = 0;
            while (true)
            {
                try
                {
                    await accountCalendarRepository.UpdateAsync(accountCalendarAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                    break;
                }
                catch (OptimisticConcurrencyException)
                {
                    // Only setting Dirty to true is retried; a conflict while clearing it ends the
                    // loop without saving.
                    if (!command.Request.Dirty)
                    {
                        break;
                    }

                    insertTries++;
                    if (insertTries >= 5)
                    {
                        break;
                    }

                    // Each retry reloads the aggregate to pick up the concurrent writer's state
                    // before applying the flag again.
                    accountCalendarAggregateWithMetadata = await accountCalendarRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

                    // If another writer has already set the flag, nothing is left to save.
                    if (accountCalendarAggregateWithMetadata.Aggregate.IcsFile.Dirty)
                    {
                        break;
                    }

                    accountCalendarAggregateWithMetadata.Aggregate.Apply(command.Request);
                    // Waits one second before the next attempt; a cancelled token makes Task.Delay
                    // throw instead.
                    await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }
}

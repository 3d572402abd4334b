/*
 * Handles write commands on an account's appointments: create, cancel, reschedule, confirm, remove
 * confirmation, add or remove payments, change price, and send confirmation or payment requests.
 * Each public handler validates its request, builds or loads an appointment aggregate, applies the
 * request and saves it through the repository. Where relevant it then flags the account calendar's
 * ICS file as dirty and sends notifications. All notifications share one path: account,
 * appointment and client data are gathered into a notification model, then a recipient, time zone,
 * optional portal link and template id are chosen, and the populated template goes out by email or
 * text according to the recipient's communication preference. Validation such as overlap, price
 * and license checks runs before saving, so a rejected request stores nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Appointment.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Appointment.Exceptions;
using Bratalor.Insights.Cloud.Domain.Appointment.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using Bratalor.Insights.Cloud.Domain.Appointment.Queries;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Commands;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Queries;
using Bratalor.Insights.Cloud.Domain.Invitation.Exceptions;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands;
using Bratalor.Insights.Cloud.Domain.Associate.Queries;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Common;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands
{
    /// <summary>
    /// Public overloads of HandleAsync, one per request type, each return the saved model with
    /// calculated properties added, except the bulk payment overload, which returns nothing. The
    /// private helpers below them hold the validation and the notification pipeline those overloads
    /// share.
    /// </summary>
    public class AppointmentCommandHandler : IAppointmentCommandHandler
    {
        /// <summary>
        /// Collaborators injected through the constructor: repository and query handlers for reads
        /// and writes, handlers for calendar, template and invitation commands, and senders for
        /// email, text and short links. None of them hold per-request state, so one handler
        /// instance can serve successive commands.
        /// </summary>
        private readonly IAppointmentRepository appointmentRepository;
        private readonly IAppointmentQueryHandler appointmentQueryHandler;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler;
        private readonly IAccountCalendarCommandHandler accountCalendarCommandHandler;
        private readonly IEmailer emailer;
        private readonly ICalendarIcsGenerator calendarIcsGenerator;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IAccountCommandHandler accountCommandHandler;
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
        private readonly IIANATimeZones ianaTimeZones;
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;
        private readonly ITextTemplateCommandHandler textTemplateCommandHandler;
        private readonly IUrlShortener urlShortener;
        private readonly ITexter texter;
        private readonly IInvitationCommandHandler invitationCommandHandler;
        private readonly IInvitationQueryHandler invitationQueryHandler;
        private readonly IAppointmentConfiguration appointmentConfiguration;
        private readonly IAssociateQueryHandler associateQueryHandler;
        private readonly AppointmentPropertyCalculator appointmentPropertyCalculator;
        public AppointmentCommandHandler(
            IAppointmentRepository appointmentRepository,
            IAppointmentQueryHandler appointmentQueryHandler,
            IClientQueryHandler clientQueryHandler,
            IAccountAppointmentSettingQueryHandler accountAppointmentSettingQueryHandler,
            IAccountCalendarCommandHandler accountCalendarCommandHandler,
            IEmailer emailer,
            ICalendarIcsGenerator calendarIcsGenerator,
            IAccountQueryHandler accountQueryHandler,
            IAccountCommandHandler accountCommandHandler,
            IEmailTemplateCommandHandler emailTemplateCommandHandler,
            IIANATimeZones ianaTimeZones,
            ICustomerPortalConfiguration customerPortalConfiguration,
            ITextTemplateCommandHandler textTemplateCommandHandler,
            IUrlShortener urlShortener,
            ITexter texter,
            IInvitationCommandHandler invitationCommandHandler,
            IInvitationQueryHandler invitationQueryHandler,
            IAppointmentConfiguration appointmentConfiguration,
            IAssociateQueryHandler associateQueryHandler,
            AppointmentPropertyCalculator appointmentPropertyCalculator
        )
        {
            // Stores each dependency exactly as passed in; nothing is resolved later, so every
            // collaborator must be supplied when the handler is constructed.
            this.appointmentRepository = appointmentRepository;
            this.appointmentQueryHandler = appointmentQueryHandler;
            this.clientQueryHandler = clientQueryHandler;
            this.accountAppointmentSettingQueryHandler = accountAppointmentSettingQueryHandler;
            this.accountCalendarCommandHandler = accountCalendarCommandHandler;
            this.emailer = emailer;
            this.calendarIcsGenerator = calendarIcsGenerator;
            this.accountQueryHandler = accountQueryHandler;
            this.accountCommandHandler = accountCommandHandler;
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.ianaTimeZones = ianaTimeZones;
            this.customerPortalConfiguration = customerPortalConfiguration;
            this.textTemplateCommandHandler = textTemplateCommandHandler;
            this.urlShortener = urlShortener;
            this.texter = texter;
            this.invitationCommandHandler = invitationCommandHandler;
            this.invitationQueryHandler = invitationQueryHandler;
            this.appointmentConfiguration = appointmentConfiguration;
            this.associateQueryHandler = associateQueryHandler;
            this.appointmentPropertyCalculator = appointmentPropertyCalculator;
        }

        /// <summary>
        /// Creates a new appointment. The order is: validate ids and license, reject restricted
        /// clients, take duration and price from the appointment type, reject past start times and
        /// overlaps, insert, flag the calendar, then notify. Any exception before the insert leaves
        /// nothing stored.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // A null request is rejected before anything else. The account, client and type ids
            // must then be non-empty, because each is used as a lookup key below.
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Request.ClientId, nameof(command.Request.ClientId));
            RequiredStringValidator.Validate(command.Request.TypeId, nameof(command.Request.TypeId));
            AccountModel account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery() { Id = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);
            // A missing license or a null feature list counts as having no features, so such an
            // account fails the "appointment" feature check on the next line.
            var accountLicenseFeatureIds = account.License?.FeatureIds;
            var hasAppointmentLicense = accountLicenseFeatureIds != null && accountLicenseFeatureIds.Any(f => f == "appointment");
            if (!hasAppointmentLicense) throw new InvalidOperationException($"Cannot create an appointment without the 'appointment' feature on account ({account.Id}).");
            // This runs only after the feature check has passed, so License is known to be
            // non-null here. The null-conditional operator is kept for safety and does not change
            // the outcome.
            if (account.License?.Status == AccountLicenseStatusEnum.Inactive) throw new InvalidOperationException($"Cannot create an appointment if the license is inactive on account ({account.Id}).");
            // An empty or null associate id skips this check. A non-empty one must belong to this
            // account, or creation stops with a not-found error.
            await this.ValidateAssociateIdExistsAsync(command.Request.AssociateId, account.Id, cancellationToken).ConfigureAwait(false);
            // otherwise if the command returns with an error, the retry from
            // the client may create duplicates, however
            // I think the normal flow should pass along
            command.Identifier.Id = GuidId.GetNewId();
            // By C# precedence this condition reads as (Id is "1" and no parent) or (parent id is
            // "1"). It therefore blocks the client with Id "1" when it has no parent, and every
            // client whose parent is "1".
            var client = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery() { AccountId = command.Identifier.AccountId, Id = command.Request.ClientId }).ConfigureAwait(false);
            if (client.Id == "1" && client.ParentId == null || client.ParentId == "1")
            {
                throw new InvalidOperationException("Client cannot be Master Client or one of his children.");
            }

            // The account's appointment settings are keyed by the account id. They provide both
            // the appointment types used here and the client notification flag checked after the
            // insert.
            var accountAppointmentSetting = await accountAppointmentSettingQueryHandler.HandleAsync(new AccountAppointmentSettingGetByIdQuery() { Id = command.Identifier.AccountId }).ConfigureAwait(false);
            // validate type is valid and provide defaults from the type
            AccountAppointmentSettingAppointmentTypeModel appointmentType = accountAppointmentSetting.AppointmentTypes?.SingleOrDefault(t => t.Id == command.Request.TypeId);
            // SingleOrDefault returns null when no type matches, which leads to this not-found
            // error. If two types share the id, SingleOrDefault itself throws
            // InvalidOperationException. A null AppointmentTypes list also ends here, as not
            // found.
            if (appointmentType == null) throw new ObjectNotFoundException($"Appointment Type {command.Request.TypeId} not found");
            // Duration and Price come from the appointment type, not from the request, so a caller
            // cannot choose them at creation time. The price can later be changed through the
            // price-change command.
            var appointmentCreateForAggregateRequest = new AppointmentCreateForAggregateRequest
            {
                ClientId = command.Request.ClientId,
                TypeId = command.Request.TypeId,
                Remote = command.Request.Remote,
                StartDate = command.Request.StartDate,
                Duration = appointmentType.Duration,
                Price = appointmentType.Price,
                AssociateId = command.Request.AssociateId

            };

            var appointmentAggregate = new Appointment.Aggregate.AppointmentAggregate(command.Identifier, appointmentCreateForAggregateRequest);
            // The check reads StartDate from the aggregate, not from the request, so it sees
            // whatever value the aggregate stored. A start exactly equal to the current UTC time
            // is not less than it and therefore passes.
            if (appointmentAggregate.StartDate < DateTime.UtcNow) throw new InvalidOperationException("StartDate cannot be in the past.");
            // Checked against the aggregate's computed EndDate, which reflects the type's
            // duration. An appointment without an associate is checked against the "owner" bucket
            // inside the helper.
            await ValidateNoOverlappingAppointmentAsync(command.Identifier.AccountId, appointmentAggregate.StartDate, appointmentAggregate.EndDate, appointmentAggregate.AssociateId).ConfigureAwait(false);


            // The appointment is persisted before the calendar flag and notifications. If either
            // of those later steps throws, the appointment stays saved and the caller receives the
            // exception.
            AppointmentModel appointment = await appointmentRepository.InsertAsync(appointmentAggregate, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), null, default(System.DateTime?), cancellationToken).ConfigureAwait(false);

           

            // Flags the account calendar's ICS file as dirty after the appointment is saved.
            // Cancel and reschedule send the same flag, while confirm, price and payment commands
            // do not.
            await accountCalendarCommandHandler.HandleAsync(new AccountCalendarCommand<AccountCalendarChangeIcsFileDirtyRequest>(new AccountCalendarIdentifier(command.Identifier.AccountId), new AccountCalendarChangeIcsFileDirtyRequest { Dirty = true }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);

            // The practitioner is notified only when a client made the request and the account's
            // client setting enables it. The client notification on the next line is always sent,
            // whoever made the request.
            if (command.Request.IsClient && accountAppointmentSetting.Client.SendAccountAppointmentNotifications)
            {
                await SendAppointmentNotificationToWpAsync(appointment.AccountId, appointment.Id, AppointmentNotificationActionEnum.Create, null, cancellationToken).ConfigureAwait(false);
            }
            await SendAppointmentNotificationToClientAsync(appointment.AccountId, appointment.Id, AppointmentNotificationActionEnum.Create, null, cancellationToken).ConfigureAwait(false);
            // Calculated properties are added to the returned model in memory, after all
            // notifications have been sent.
            this.appointmentPropertyCalculator.AddProperties(appointment);
            return appointment;
        }

        /// <summary>
        /// Ensures no active appointment for the same associate, or for "owner" when the associate
        /// is empty, overlaps the given range. AppointmentGetFirstQuery signals "no match" by
        /// throwing ObjectNotFoundException, and that is the success path here.
        /// </summary>
        private async Task ValidateNoOverlappingAppointmentAsync(string accountId, DateTime startDate, DateTime endDate, string associateId)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            try
            {
                // The new end is passed as the upper bound on existing start dates and the new
                // start as the lower bound on existing end dates, which is the pairing an
                // interval-overlap test needs. Example: new 10:00–11:00 against existing
                // 10:30–11:30; 10:30 is before 11:00 and 11:30 is after 10:00, so that appointment
                // is found.
                var overlappingAppointment = await this.appointmentQueryHandler.HandleAsync(new AppointmentGetFirstQuery{
                    Query = new AppointmentGetAllQuery {
                        AccountId = accountId,
                        StartDateBefore = endDate,
                        EndDateAfter = startDate,
                        AssociateIds = !String.IsNullOrEmpty(associateId) ? new List<String>{ associateId } : new List<String> { "owner" },
                        Archived = false
                    }
                }).ConfigureAwait(false);

                // Reached only when the query found a match. This exception is not an
                // ObjectNotFoundException, so the catch below lets it propagate to the caller.
                throw new InvalidOperationException($"StartDate {startDate} and EndDate {endDate} overlap an existing appointment with StartDate {overlappingAppointment.StartDate} and EndDate {overlappingAppointment.EndDate}.");
            }
            catch(ObjectNotFoundException)
            {
                /*PASS*/
            }
        }

        /// <summary>
        /// Same overlap test as above but with IdNotEqualTo set. A rescheduled appointment
        /// therefore never collides with its own stored time range; for example, moving 10:00–11:00
        /// to 10:30–11:30 does not match itself.
        /// </summary>
        private async Task ValidateNoOverlappingAppointmentExcludingSelfAsync(string accountId, string appointmentId, DateTime startDate, DateTime endDate, string associateId)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(appointmentId, nameof(appointmentId));
            try
            {
                var overlappingAppointment = await this.appointmentQueryHandler.HandleAsync(new AppointmentGetFirstQuery
                {
                    Query = new AppointmentGetAllQuery
                    {
                        AccountId = accountId,
                        StartDateBefore = endDate,
                        EndDateAfter = startDate,
                        Archived = false,
                        IdNotEqualTo = appointmentId,
                        AssociateIds = !String.IsNullOrEmpty(associateId) ? new List<String> { associateId } : new List<String> { "owner" }
                    }
                }).ConfigureAwait(false);

                throw new InvalidOperationException($"StartDate {startDate} and EndDate {endDate} overlap an existing appointment with StartDate {overlappingAppointment.StartDate} and EndDate {overlappingAppointment.EndDate}.");
            }
            catch(ObjectNotFoundException)
            {
                 /*PASS*/ 
            }
        }

        /// <summary>
        /// Cancels an appointment. A client-made request is rejected once the appointment has
        /// started, and also when it falls inside the account's cancellation window. A request from
        /// the practitioner skips both checks.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentCancelRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            // A non-empty ETag is required on the identifier before the aggregate is loaded.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            AccountAppointmentSettingModel accountAppointmentSetting = await accountAppointmentSettingQueryHandler
                .HandleAsync(new AccountAppointmentSettingGetByIdQuery() { Id = command.Identifier.AccountId })
                .ConfigureAwait(false);

            AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> aggregateWithMetadata = await appointmentRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The current UTC time is captured once, so the started check and the cutoff
            // calculation below use the same instant.
            DateTime utcNow = DateTime.UtcNow;
            if (command.Request.IsClient)
            {
                // An appointment starting exactly now counts as started, because the comparison is
                // <=.
                if (aggregateWithMetadata.Aggregate.StartDate <= utcNow) throw new AppointmentClientCannotCancelAfterStartedException("A client cannot cancel after an appointment has started.");
                // A zero LatestCancellation turns the window off entirely. Otherwise the cutoff is
                // now plus the window. Example: with a 24-hour window at Monday 09:00 UTC, the
                // cutoff is Tuesday 09:00; an appointment at Tuesday 08:00 is rejected, and one at
                // Tuesday 09:00 is allowed.
                if (accountAppointmentSetting.Client.LatestCancellation != TimeSpan.Zero)
                {
                    DateTime latestCancellationDateTime = utcNow.Add(accountAppointmentSetting.Client.LatestCancellation);
                    if (aggregateWithMetadata.Aggregate.StartDate < latestCancellationDateTime) throw new AppointmentClientCannotCancelAfterLatestCancellationException(
                            $"A client cannot cancel an appointment with a StartDate ({aggregateWithMetadata.Aggregate.StartDate}) before LatestCancellationCutoff ({latestCancellationDateTime}). LatestCancellationCutoff = UtcNow ({utcNow}) + LatestCancellation ({accountAppointmentSetting.Client.LatestCancellation})");
                }
            }
            // Cancellation changes the aggregate only through Apply. What a cancelled appointment
            // looks like afterwards is decided there, not in this handler.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            AppointmentModel model = await appointmentRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);
            await accountCalendarCommandHandler.HandleAsync(new AccountCalendarCommand<AccountCalendarChangeIcsFileDirtyRequest>(new AccountCalendarIdentifier(command.Identifier.AccountId), new AccountCalendarChangeIcsFileDirtyRequest { Dirty = true }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
            if (command.Request.IsClient && accountAppointmentSetting.Client.SendAccountAppointmentNotifications)
            {
                await SendAppointmentNotificationToWpAsync(model.AccountId, model.Id, AppointmentNotificationActionEnum.Cancel, null, cancellationToken).ConfigureAwait(false);
            }
            await SendAppointmentNotificationToClientAsync(model.AccountId, model.Id, AppointmentNotificationActionEnum.Cancel, null, cancellationToken).ConfigureAwait(false);
            // Same as the other handlers, but this one passes an explicit null as the calculator's
            // second argument.
            this.appointmentPropertyCalculator.AddProperties(model, null);
            return model;
        }

        /// <summary>
        /// Moves an appointment to a new start time. The duration is re-read from the appointment's
        /// current type, so a change to the type's duration also changes the rescheduled end time.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentRescheduleRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            AccountAppointmentSettingModel accountAppointmentSetting = await accountAppointmentSettingQueryHandler
                .HandleAsync(new AccountAppointmentSettingGetByIdQuery() { Id = command.Identifier.AccountId })
                .ConfigureAwait(false);
            AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> appointmentAggregateWithMetadata = await appointmentRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The type is looked up by the TypeId stored on the aggregate. FirstOrDefault is used
            // here, so duplicate type ids resolve to the first match instead of throwing as they
            // do on create.
            AccountAppointmentSettingAppointmentTypeModel appointmentType = accountAppointmentSetting?.AppointmentTypes?.FirstOrDefault(t => t.Id == appointmentAggregateWithMetadata.Aggregate.TypeId);
            if (appointmentType == null) throw new ObjectNotFoundException($"Appointment Type {appointmentAggregateWithMetadata.Aggregate.TypeId} not found.");
            DateTime utcNow = DateTime.UtcNow;
            // These client checks use the appointment's existing start time, so a client cannot
            // move an appointment that has already started or is inside the cutoff window. This
            // applies even when the new time is far in the future.
            if (command.Request.IsClient)
            {
                if (appointmentAggregateWithMetadata.Aggregate.StartDate <= DateTime.UtcNow) throw new AppointmentClientCannotRescheduleAfterStartedException("A client cannot reschedule after an appointment has started.");
                // Reschedules use the same LatestCancellation window as cancellation. A zero
                // window switches the check off.
                if (accountAppointmentSetting.Client.LatestCancellation != TimeSpan.Zero)
                {
                    DateTime latestCancellationDateTime = utcNow.Add(accountAppointmentSetting.Client.LatestCancellation);
                    if (appointmentAggregateWithMetadata.Aggregate.StartDate < latestCancellationDateTime) throw new AppointmentClientCannotRescheduleAfterLatestCancellationException(
                            $"A client cannot reschedule an appointment with a StartDate ({appointmentAggregateWithMetadata.Aggregate.StartDate}) before LatestCancellationCutoff ({latestCancellationDateTime}). LatestCancellationCutoff = UtcNow ({utcNow}) + LatestCancellation ({accountAppointmentSetting.Client.LatestCancellation}).");
                }
            }
            // The stored start time is relabelled as UTC without converting its value. It is
            // captured before Apply replaces it, so notifications can report the time before the
            // change.
            DateTime previousStartDateUtc = DateTime.SpecifyKind(appointmentAggregateWithMetadata.Aggregate.StartDate, DateTimeKind.Utc);
            appointmentAggregateWithMetadata.Aggregate.Apply(new AppointmentRescheduleForAggregateRequest
            {
                StartDate = command.Request.StartDate,
                Duration = appointmentType.Duration
            });
            // Checked after Apply, so this tests the new start time against the same captured
            // utcNow.
            if (appointmentAggregateWithMetadata.Aggregate.StartDate < utcNow) throw new InvalidOperationException("StartDate cannot be in the past.");
            // Excludes this appointment's own id, so moving within or next to its old slot is not
            // reported as a conflict with itself.
            await ValidateNoOverlappingAppointmentExcludingSelfAsync(appointmentAggregateWithMetadata.Aggregate.AccountId, appointmentAggregateWithMetadata.Aggregate.Id, appointmentAggregateWithMetadata.Aggregate.StartDate, appointmentAggregateWithMetadata.Aggregate.EndDate, appointmentAggregateWithMetadata.Aggregate.AssociateId).ConfigureAwait(false);
            
            AppointmentModel appointment = await appointmentRepository.UpdateAsync(appointmentAggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);

            await accountCalendarCommandHandler.HandleAsync(new AccountCalendarCommand<AccountCalendarChangeIcsFileDirtyRequest>(new AccountCalendarIdentifier(command.Identifier.AccountId), new AccountCalendarChangeIcsFileDirtyRequest { Dirty = true }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
            if (command.Request.IsClient && accountAppointmentSetting.Client.SendAccountAppointmentNotifications)
            {
                // The previous start time is passed to both notifications and carried into the
                // notification model as PreviousAppointmentDateTime.
                await SendAppointmentNotificationToWpAsync(appointment.AccountId, appointment.Id, AppointmentNotificationActionEnum.Reschedule, previousStartDateUtc, cancellationToken).ConfigureAwait(false);
            }
            await SendAppointmentNotificationToClientAsync(appointment.AccountId, appointment.Id, AppointmentNotificationActionEnum.Reschedule, previousStartDateUtc, cancellationToken).ConfigureAwait(false);
            this.appointmentPropertyCalculator.AddProperties(appointment);
            return appointment;
        }

        /// <summary>
        /// Marks an appointment confirmed. Only the practitioner is notified, and only when the
        /// request says the client confirmed it. No calendar flag or client notification is sent.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentConfirmRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> aggregateWithMetadata = await appointmentRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            AppointmentModel appointment = await appointmentRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);
            if (command.Request.ConfirmedByClient)
            {
                await SendAppointmentNotificationToWpAsync(appointment.AccountId, appointment.Id, AppointmentNotificationActionEnum.Confirmed, null, cancellationToken).ConfigureAwait(false);
            }
            this.appointmentPropertyCalculator.AddProperties(appointment);
            return appointment;
        }

        /// <summary>
        /// Removes a confirmation by applying the request and saving it. No notification is sent
        /// and the calendar is not flagged.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentRemoveConfirmationRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> aggregateWithMetadata = await appointmentRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            AppointmentModel model = await appointmentRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);
            appointmentPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Records that a confirmation request was sent, and sends it. The notification is sent
        /// before saving; if sending throws, the aggregate change is never persisted.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentSendConfirmationRequestToClientRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> appointmentAggregateWithMetadata = await appointmentRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            appointmentAggregateWithMetadata.Aggregate.Apply(command.Request);
            // The notification data is loaded through the query handler by id, not taken from the
            // in-memory aggregate. It therefore reflects the stored appointment, not the change
            // applied just above.
            await SendAppointmentNotificationToClientAsync(command.Identifier.AccountId, command.Identifier.Id, AppointmentNotificationActionEnum.SendConfirmationRequest, null, cancellationToken).ConfigureAwait(false);
            AppointmentModel model = await appointmentRepository.UpdateAsync(appointmentAggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);
            appointmentPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Adds a single payment to one appointment. Any validation of the payment happens inside
        /// the aggregate's Apply.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentAddPaymentRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> aggregateWithMetadata = await appointmentRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            AppointmentModel model = await appointmentRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);
            appointmentPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Adds a payment to several appointments at once, and only with the "Other" method. Every
        /// id is checked before any change is made, then the appointments are loaded, updated and
        /// saved one at a time.
        /// </summary>
        public async Task HandleAsync(AppointmentCommand<AppointmentAddPaymentsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            if (command.Request.Method != AppointmentPaymentMethodEnum.Other) throw new InvalidOperationException($"Cannot add payments if the method is {command.Request.Method}");
            // The null-conditional on Identifier passes a null account id when Identifier is null.
            // RequiredStringValidator inside the helper then rejects it before the loop
            // dereferences Identifier.
            await AppointmentAddPaymentsValidateAppointmentIdsAsync(command.Identifier?.AccountId, command.Request.Ids).ConfigureAwait(false);
            foreach (string appointmentId in command.Request.Ids)
            {
                // The identifier is built without an ETag, unlike the single-appointment handlers,
                // which require one.
                AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> aggregateWithMetadata = await appointmentRepository.LoadAsync(new AppointmentIdentifier(command.Identifier.AccountId, appointmentId), cancellationToken).ConfigureAwait(false);
                AppointmentAddPaymentRequest singleRequest = new AppointmentAddPaymentRequest { Method = command.Request.Method };
                aggregateWithMetadata.Aggregate.Apply(singleRequest);
                // Each update is saved on its own. If one save fails partway through, the
                // appointments earlier in the list stay updated and the later ones are untouched.
                await appointmentRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Rejects a null or empty id list. It also rejects the whole batch if any appointment
        /// already has a payment or is archived. An unknown id fails in the query handler before
        /// these checks.
        /// </summary>
        private async Task AppointmentAddPaymentsValidateAppointmentIdsAsync(string accountId, IEnumerable<string> appointmentIds)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            if (appointmentIds == null || !appointmentIds.Any()) throw new ArgumentException("Cannot add payments without appointment ids");

            foreach (string appointmentId in appointmentIds)
            {
                AppointmentModel appointment = await this.appointmentQueryHandler.HandleAsync(new AppointmentGetByIdQuery() { AccountId = accountId, Id = appointmentId }).ConfigureAwait(false);
                if (appointment.Payment != null) throw new InvalidOperationException($"Cannot add payment if the payment already exists for {appointmentId}");
                if (appointment.Archived) throw new InvalidOperationException($"Cannot add payment if the appointment {appointmentId} is archived");
            }
        }


        /// <summary>
        /// Removes a payment by applying the request and saving it. No notification is sent.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentRemovePaymentRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> aggregateWithMetadata = await appointmentRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            AppointmentModel model = await appointmentRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);
            appointmentPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Records a payment request and sends it to the client, through email, text or the
        /// invitation flow. As with confirmation requests, the send happens before the save, so a
        /// failed send leaves the aggregate unsaved.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentSendPaymentRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> appointmentAggregateWithMetadata = await appointmentRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            appointmentAggregateWithMetadata.Aggregate.Apply(command.Request);
            await SendAppointmentNotificationToClientAsync(command.Identifier.AccountId, command.Identifier.Id, AppointmentNotificationActionEnum.SendPaymentRequest, null, cancellationToken).ConfigureAwait(false);
            AppointmentModel model = await appointmentRepository.UpdateAsync(appointmentAggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);
            appointmentPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Changes the appointment price. The price is validated before the aggregate is even
        /// loaded.
        /// </summary>
        public async Task<AppointmentModel> HandleAsync(AppointmentCommand<AppointmentChangePriceRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            ValidatePrice(command.Request.Price);
            AggregateWithMetadata<Appointment.Aggregate.AppointmentAggregate> aggregateWithMetadata = await appointmentRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            AppointmentModel model = await appointmentRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, _OccurredOn: default(System.DateTime?), cancellationToken).ConfigureAwait(false);
            appointmentPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Allows zero (free) or any amount of at least 15; negatives and values between zero and
        /// 15 are rejected. Examples: 0 passes, 10 throws the minimum-price exception with
        /// "Minimum" = 15 in its data, 15 passes, and -1 throws ArgumentException.
        /// </summary>
        private void ValidatePrice(decimal price)
        {
            if (price < 0) throw new ArgumentException("Price must be 0 or Positive");
            if (price == 0) return;
            decimal minimumPrice = 15m;
            if (price < minimumPrice) throw new AccountAppointmentPriceBelowMinimumException($"Price cannot be below the minimum {minimumPrice}.").AddToData("Minimum", minimumPrice);
        }

        /// <summary>
        /// The associate is fetched by id alone and then compared to the account. An associate from
        /// another account therefore produces the same not-found exception type as a missing one.
        /// </summary>
        private async Task ValidateAssociateIdExistsAsync(string associateId, string accountId, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(associateId)) return;
            var associate = await associateQueryHandler.HandleAsync(new AssociateGetByIdQuery { Id = associateId }).ConfigureAwait(false);
            if (associate.AccountId != accountId) throw new ObjectNotFoundException($"Associate {associateId} not belongs to the account {accountId}");
        }

        /// <summary>
        /// Maps an action and recipient to a template id. Both email and text notifications use it.
        /// The "aboutchild" variant is chosen when the notification concerns a child client.
        /// </summary>
        private string GetNotificationTemplateId(AppointmentNotificationActionEnum appointmentAction, AppointmentNotificationToEnum to, bool isAppointmentAboutChild)
        {
            switch (appointmentAction)
            {
                case AppointmentNotificationActionEnum.Create:
                    if (to == AppointmentNotificationToEnum.WP)
                    {
                        if (isAppointmentAboutChild) return "appointmentcreatetowpaboutchild";
                        return "appointmentcreatetowp";
                    }
                    if (to == AppointmentNotificationToEnum.Client)
                    {
                        if (isAppointmentAboutChild) return "appointmentcreatetoclientaboutchild";
                        return "appointmentcreatetoclient";
                    }
                    // Each case breaks out to the final throw when the recipient has no template
                    // for that action.
                    break;
                case AppointmentNotificationActionEnum.Reschedule:
                    if (to == AppointmentNotificationToEnum.WP)
                    {
                        if (isAppointmentAboutChild) return "appointmentrescheduletowpaboutchild";
                        return "appointmentrescheduletowp";
                    }
                    if (to == AppointmentNotificationToEnum.Client)
                    {
                        if (isAppointmentAboutChild) return "appointmentrescheduletoclientaboutchild";
                        return "appointmentrescheduletoclient";
                    }
                    break;
                case AppointmentNotificationActionEnum.Cancel:
                    if (to == AppointmentNotificationToEnum.WP)
                    {
                        if (isAppointmentAboutChild) return "appointmentcanceltowpaboutchild";
                        return "appointmentcanceltowp";
                    }
                    if (to == AppointmentNotificationToEnum.Client)
                    {
                        if (isAppointmentAboutChild) return "appointmentcanceltoclientaboutchild";
                        return "appointmentcanceltoclient";
                    }
                    break;
                // Confirmation and payment requests only have client templates. Confirmed and
                // PayementSubmitted below only have practitioner templates.
                case AppointmentNotificationActionEnum.SendConfirmationRequest:
                    if (to == AppointmentNotificationToEnum.Client)
                    {
                        if (isAppointmentAboutChild) return "appointmentconfirmationrequestaboutchild";
                        return "appointmentconfirmationrequest";
                    }
                    break;
                case AppointmentNotificationActionEnum.SendPaymentRequest:
                    if (to == AppointmentNotificationToEnum.Client)
                    {
                        if (isAppointmentAboutChild) return "appointmentpaymentrequestaboutchild";
                        return "appointmentpaymentrequest";
                    }
                    break;
                case AppointmentNotificationActionEnum.Confirmed:
                    if (to == AppointmentNotificationToEnum.WP)
                    {
                        if (isAppointmentAboutChild) return "appointmentconfirmedtowpaboutchild";
                        return "appointmentconfirmedtowp";
                    }
                    break;
                case AppointmentNotificationActionEnum.PayementSubmitted:
                    if (to == AppointmentNotificationToEnum.WP)
                    {
                        if (isAppointmentAboutChild) return "appointmentpayementsubmittedtowpaboutchild";
                        return "appointmentpayementsubmittedtowp";
                    }
                    break;
            }
            // Reached for any unlisted action and for any action and recipient pair without a
            // template. Examples are Confirmed sent to Client, or SendPaymentRequest sent to WP.
            throw new InvalidOperationException("Invalid request type " + appointmentAction.ToString());
        }

        /// <summary>
        /// Gathers everything a notification needs: the practitioner's account, the appointment
        /// with details, the client and its parent, and, when linked, the remote account and remote
        /// client records. Remote records replace the local ones where they exist.
        /// </summary>
        private async Task<AppointmentNotificationModel> GetAppointmentNotificationDataAsync(string accountId, string appointmentId, DateTime? previousAppointmentDateTime, CancellationToken cancellationToken)
        {
            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery() { Id = accountId }).ConfigureAwait(false);
            var appointmentsWithDetails = await this.appointmentQueryHandler.HandleAsync(new AppointmentGetByIdWithDetailsQuery { AccountId = accountId, Id = appointmentId }).ConfigureAwait(false);
            var client = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery() { AccountId = accountId, Id = appointmentsWithDetails.Client.Id }).ConfigureAwait(false);
            // A parent is loaded only when the client has a ParentId. That parent then decides
            // which of the two remote branches below applies.
            var parentClient = client.ParentId == null ? null : await clientQueryHandler.HandleAsync(new ClientGetByIdQuery() { AccountId = accountId, Id = client.ParentId }).ConfigureAwait(false);
            AccountModel remoteAccount = null;
            ClientModel remoteParentClient = null;
            ClientModel remoteClient = null;
            // With a parent, remote data is used only if the parent is linked. The remote parent
            // is then client "1" of the parent's remote account. The child's own remote record is
            // added only if the child is linked too.
            if (parentClient != null)
            {
                if (parentClient.RemoteClient != null)
                {
                    remoteAccount = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery() { Id = parentClient.RemoteClient.AccountId }).ConfigureAwait(false);
                    remoteParentClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery() { AccountId = remoteAccount.Id, Id = "1" }).ConfigureAwait(false);
                    if (client.RemoteClient != null)
                    {
                        remoteClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery() { AccountId = client.RemoteClient.AccountId, Id = client.RemoteClient.Id }).ConfigureAwait(false);
                    }
                }
            }
            else if (client.RemoteClient != null)
            {
                remoteAccount = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery() { Id = client.RemoteClient.AccountId }).ConfigureAwait(false);
                remoteClient = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery() { AccountId = client.RemoteClient.AccountId, Id = "1" }).ConfigureAwait(false);
            }
            // The effective client and parent are the remote records when found, otherwise the
            // local ones. IsClientLinked depends only on remoteClient, so a linked parent with an
            // unlinked child gives a remote account but IsClientLinked false.
            var appointmentNotification = new AppointmentNotificationModel
            {
                AppointmentWithDetails = appointmentsWithDetails,
                WpAccount = account,
                ClientRemoteAccount = remoteAccount,
                EffiectiveClient = remoteClient ?? client,
                EffiectiveParentClient = remoteParentClient ?? parentClient,
                PreviousAppointmentDateTime = previousAppointmentDateTime,
                IsClientLinked = remoteClient != null

            };
            return appointmentNotification;
        }

        /// <summary>
        /// For the client, the order of preference is: the remote account's master contact email,
        /// then the parent's email, then the client's email. For the practitioner, the associate's
        /// email wins when non-empty; otherwise the account's master contact email is used.
        /// </summary>
        private string GetToEmail(AppointmentNotificationModel appointmentNotification, AppointmentNotificationToEnum appointmentNotificationTo)
        {
            if (appointmentNotificationTo == AppointmentNotificationToEnum.Client)
            {
                if (appointmentNotification.ClientRemoteAccount != null) return appointmentNotification.ClientRemoteAccount.MasterClientInfo.ContactInfo.Email;
                if (appointmentNotification.EffiectiveParentClient != null) return appointmentNotification.EffiectiveParentClient.ContactInfo.Email;
                return appointmentNotification.EffiectiveClient.ContactInfo.Email;
            }
            if (!string.IsNullOrEmpty(appointmentNotification.AppointmentWithDetails.Associate?.Email)) return appointmentNotification.AppointmentWithDetails.Associate.Email;
            return appointmentNotification.WpAccount.MasterClientInfo.ContactInfo.Email;
        }

        private string GetToText(AppointmentNotificationModel appointmentNotification, AppointmentNotificationToEnum appointmentNotificationTo)
        {
            if (appointmentNotificationTo == AppointmentNotificationToEnum.Client)
            {
                // The client text branch reads from ClientRemoteAccount without a null check. It
                // is reached only from the client path, which selects text only when that account
                // and its text preference are present.
                return appointmentNotification.ClientRemoteAccount.Settings.CommunicationPreference.Text;
            }
            if (!string.IsNullOrEmpty(appointmentNotification.AppointmentWithDetails.Associate?.Phone)) return appointmentNotification.AppointmentWithDetails.Associate.Phone;
            return appointmentNotification.WpAccount.Settings.CommunicationPreference.Text;
        }


        /// <summary>
        /// Builds the template placeholders. Some base keys are overridden later for an associate
        /// or a parent client, and link and contact-info keys are added only when relevant. Keys
        /// are lowercase names matched by the template handlers.
        /// </summary>
        private static Dictionary<string, string> GetPlaceholderDictionary(AppointmentNotificationModel appointmentNotification, TimeZoneInfo windowsTimeZone, string requestUrl, AppointmentNotificationActionEnum appointmentNotificationAction, bool includeWpContactInfo = false)
        {
            Dictionary<string, string> placeholderDictionary = new Dictionary<string, string>
            {
                { "wpname", appointmentNotification.AppointmentWithDetails.Account.MasterClientInfo.PersonInfo.Name.ToLong() },
                { "clientname", appointmentNotification.EffiectiveClient.PersonInfo.Name.ToShort() },
                { "location", appointmentNotification.AppointmentWithDetails.Appointment.Remote ? "Remote": "In Person" },
                { "appointmenttype", appointmentNotification.AppointmentWithDetails.Type.Name },
                { "appointmentdateandtime", TimeZoneConverter.ConvertToLocal(appointmentNotification.AppointmentWithDetails.Appointment.StartDate,windowsTimeZone).ToString("ddd, MMM dd hh:mm tt")+" ("+windowsTimeZone.Id+")" },
            };
            // When the appointment has an associate, that associate's name replaces the account
            // owner's name under "wpname".
            if(appointmentNotification.AppointmentWithDetails.Associate != null)
            {
                placeholderDictionary["wpname"] = appointmentNotification
                    .AppointmentWithDetails.Associate.Name.ToLong();
            }
            // Only these two actions add a link placeholder. Because of the else-if, at most one
            // of the two keys is ever added.
            if (appointmentNotificationAction == AppointmentNotificationActionEnum.SendConfirmationRequest)
            {
                placeholderDictionary.Add("confirmationurl", requestUrl);
            }
            else if (appointmentNotificationAction == AppointmentNotificationActionEnum.SendPaymentRequest)
            {
                placeholderDictionary.Add("appointmentpaymentrequesturl", requestUrl);
            }
            // Set only for email to a client. The text path uses the default false, so texts never
            // carry the contact signature.
            if (includeWpContactInfo)
            {
                placeholderDictionary.Add("wpcontactinfo", Bratalor.Insights.Cloud.Domain.Account.AccountContactInfoEmailSignatureGenerator.Generate(appointmentNotification.AppointmentWithDetails.Account, appointmentNotification.AppointmentWithDetails.Associate));
            }
            // For a child client, the parent becomes "clientname" and the child moves to
            // "childclientname". Example: parent Ann and child Ben give clientname Ann and
            // childclientname Ben.
            if (appointmentNotification.EffiectiveParentClient != null)
            {
                placeholderDictionary.Add("childclientname", appointmentNotification.EffiectiveClient.PersonInfo.Name.ToShort());
                placeholderDictionary["clientname"] = appointmentNotification.EffiectiveParentClient.PersonInfo.Name.ToShort();
            }
            return placeholderDictionary;
        }

        /// <summary>
        /// Picks the client channel. An unlinked payment request goes through an invitation instead
        /// of a message. Otherwise text is used if the remote account prefers text, and email in
        /// all other cases.
        /// </summary>
        private async Task SendAppointmentNotificationToClientAsync(string accountId, string appointmentId, AppointmentNotificationActionEnum appointmentNotificationAction, DateTime? previousAppointmentDateTime, CancellationToken cancellationToken)
        {
            var appointmentNotification = await GetAppointmentNotificationDataAsync(accountId, appointmentId, previousAppointmentDateTime, cancellationToken).ConfigureAwait(false);
            // if "send payment request" and NOT connected to insights wp then do the invitation process instead of sending an email
            if (appointmentNotificationAction == AppointmentNotificationActionEnum.SendPaymentRequest && !appointmentNotification.IsClientLinked)
            {
                // Passes the effective client. Because IsClientLinked is false on this branch,
                // that is always the local client record.
                await SendAppointmentPaymentRequestWithInvitationAsync(accountId, appointmentId, appointmentNotification.EffiectiveClient).ConfigureAwait(false);
            }
            else if (appointmentNotification.ClientRemoteAccount != null &&
                appointmentNotification.ClientRemoteAccount.Settings.CommunicationPreference != null &&
                appointmentNotification.ClientRemoteAccount.Settings.CommunicationPreference.Method == AccountSettingsCommunicationPreferenceMethodEnum.Text)
            {
                await SendAppointmentTextNotificationAsync(appointmentNotification, appointmentNotificationAction, AppointmentNotificationToEnum.Client, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                await this.SendAppointmentEmailNotificationAsync(appointmentNotification, appointmentNotificationAction, AppointmentNotificationToEnum.Client, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The practitioner gets a text when the account's preference is Text; otherwise, including
        /// when no preference is set, an email.
        /// </summary>
        private async Task SendAppointmentNotificationToWpAsync(string accountId, string appointmentId, AppointmentNotificationActionEnum appointmentNotificationAction, DateTime? previousAppointmentDateTime, CancellationToken cancellationToken)
        {
            var appointmentNotification = await GetAppointmentNotificationDataAsync(accountId, appointmentId, previousAppointmentDateTime, cancellationToken).ConfigureAwait(false);
            if (appointmentNotification.WpAccount != null &&
                appointmentNotification.WpAccount.Settings.CommunicationPreference != null &&
                appointmentNotification.WpAccount.Settings.CommunicationPreference.Method == AccountSettingsCommunicationPreferenceMethodEnum.Text)
            {
                await SendAppointmentTextNotificationAsync(appointmentNotification, appointmentNotificationAction, AppointmentNotificationToEnum.WP, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                await SendAppointmentEmailNotificationAsync(appointmentNotification, appointmentNotificationAction, AppointmentNotificationToEnum.WP, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends one email. It resolves the time zone first, because both the link's timezoneid and
        /// the date placeholder depend on it. It then builds placeholders, picks the recipient and
        /// template, populates the template and sends it.
        /// </summary>
        private async Task SendAppointmentEmailNotificationAsync(AppointmentNotificationModel appointmentNotification, AppointmentNotificationActionEnum appointmentNotificationAction, AppointmentNotificationToEnum to, CancellationToken cancellationToken)
        {
            string timeZoneId = this.GetAppointmentNotificationTimeZoneId(appointmentNotification, to);
            var windowsTimeZone = this.ianaTimeZones.GetWindowsTimeZone(timeZoneId);
            var requestUrl = this.GetAppointmentNotificationRequestUrl(appointmentNotification, appointmentNotificationAction, timeZoneId);
            var includeWpContactInfo = to == AppointmentNotificationToEnum.Client;
            // The reply-to address is computed for every email but attached only when the
            // recipient is the client.
            string replyToEmail = GetReplyToEmail(appointmentNotification);
            var placeholderDictionary = GetPlaceholderDictionary(appointmentNotification, windowsTimeZone, requestUrl, appointmentNotificationAction, includeWpContactInfo);
            var toEmailId = GetToEmail(appointmentNotification, to);
            var emailTemplateId = GetNotificationTemplateId(appointmentNotificationAction, to, appointmentNotification.EffiectiveParentClient != null);
            var emailTemplate = await this.emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(new EmailTemplateIdentifier(emailTemplateId), new EmailTemplateCreatePopulatedEmailTemplateRequest { PlaceholderDictionary = placeholderDictionary }), cancellationToken).ConfigureAwait(false);
            await emailer.SendAsync(new EmailSendRequestModel
            {
                Body = emailTemplate.Body,
                To = new String[] { toEmailId },
                Subject = emailTemplate.Subject,
                DebugText = emailTemplateId,
                ReplyTo = includeWpContactInfo ? replyToEmail : null
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends one text. Any portal link is shortened first, and the placeholders receive the
        /// short form, so texts never contain the full link.
        /// </summary>
        private async Task SendAppointmentTextNotificationAsync(AppointmentNotificationModel appointmentNotification, AppointmentNotificationActionEnum appointmentNotificationAction, AppointmentNotificationToEnum to, CancellationToken cancellationToken)
        {
            string timeZoneId = GetAppointmentNotificationTimeZoneId(appointmentNotification, to);
            var windowsTimeZone = this.ianaTimeZones.GetWindowsTimeZone(timeZoneId);
            var requestUrl = this.GetAppointmentNotificationRequestUrl(appointmentNotification, appointmentNotificationAction, timeZoneId);
            string shortenedRequestUrl = null;
            // Actions without a link return null from the URL builder, so the shortener is skipped
            // for them.
            if (!String.IsNullOrEmpty(requestUrl))
            {
                shortenedRequestUrl = await urlShortener.ShortenAsync(requestUrl, cancellationToken).ConfigureAwait(false);
            }
            var toText = this.GetToText(appointmentNotification, to);
            var textTemplateId = GetNotificationTemplateId(appointmentNotificationAction, to, appointmentNotification.EffiectiveParentClient != null);
            var placeholderDictionary = GetPlaceholderDictionary(appointmentNotification, windowsTimeZone, shortenedRequestUrl, appointmentNotificationAction);
            var textTemplate = await this.textTemplateCommandHandler.HandleAsync(new TextTemplateCommand<TextTemplateCreatePopulatedTextTemplateRequest>(new TextTemplateIdentifier(textTemplateId), new TextTemplateCreatePopulatedTextTemplateRequest { PlaceholderDictionary = placeholderDictionary }), cancellationToken).ConfigureAwait(false);
            await this.texter.SendAsync(toText, textTemplate.Body, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// A client notification uses the remote account's time zone when one exists, and falls
        /// back to the practitioner account's. The practitioner always uses their own account's
        /// zone. A missing or empty zone aborts both email and text sends.
        /// </summary>
        private string GetAppointmentNotificationTimeZoneId(AppointmentNotificationModel appointmentNotification, AppointmentNotificationToEnum to)
        {
            string timeZoneId;
            if (to == AppointmentNotificationToEnum.Client)
            {
                timeZoneId = appointmentNotification.ClientRemoteAccount?.Settings?.TimeZoneId ?? appointmentNotification.WpAccount.Settings?.TimeZoneId;
            }
            else
            {
                timeZoneId = appointmentNotification.WpAccount.Settings?.TimeZoneId;
            }
            if (String.IsNullOrEmpty(timeZoneId)) throw new InvalidOperationException("Cannot send appointment text without timeZoneId");
            return timeZoneId;
        }

        /// <summary>
        /// Builds the customer-portal link for confirmation and payment requests, and returns null
        /// for every other action. Only the confirmation link carries a token, computed from the
        /// ids and a configured salt, plus the escaped time zone id.
        /// </summary>
        private string GetAppointmentNotificationRequestUrl(AppointmentNotificationModel appointmentNotification, AppointmentNotificationActionEnum appointmentNotificationAction, string timeZoneId)
        {
            string accountId = appointmentNotification.AppointmentWithDetails.Appointment.AccountId;
            string appointmentId = appointmentNotification.AppointmentWithDetails.Appointment.Id;
            string requestUrl = null;
            if (appointmentNotificationAction == AppointmentNotificationActionEnum.SendConfirmationRequest)
            {
                string appointmentConfirmationToken = AppointmentConfirmationTokenCalculator.Calculate(accountId, appointmentId, this.customerPortalConfiguration.AppointmentConfirmationTokenSalt);
                requestUrl = this.customerPortalConfiguration.BaseUrl + "/confirm-appointment?aid=" + accountId + "&appointmentid=" + appointmentId + "&token=" + appointmentConfirmationToken + "&timezoneid=" + Uri.EscapeDataString(timeZoneId);
            }
            else if (appointmentNotificationAction == AppointmentNotificationActionEnum.SendPaymentRequest)
            {
                requestUrl = this.customerPortalConfiguration.BaseUrl + "/payment-request?aid=" + accountId + "&appointmentid=" + appointmentId;
            }
            return requestUrl;
        }

        /// <summary>
        /// Sends a payment request to an unlinked client through an invitation. A missing
        /// invitation leads to creating one. An existing one is resent only when it is pending,
        /// meant for appointment payment, and tied to this same appointment.
        /// </summary>
        private async Task SendAppointmentPaymentRequestWithInvitationAsync(string accountId, string appointmentId, ClientModel client)
        {
            Invitation.Models.InvitationModel invitation;
            try
            {
                // A lookup that finds no invitation for the client throws ObjectNotFoundException.
                // That is turned into null so the create branch runs.
                invitation = await this.invitationQueryHandler.HandleAsync(new InvitationGetByClientIdQuery { AccountId = accountId, ClientId = client.Id }).ConfigureAwait(false);
            }
            catch(ObjectNotFoundException)
            {
                invitation = null;
            }
            if (invitation != null)
            {
                // Any other existing invitation, for example one that was accepted or was issued
                // for a different appointment, blocks the request. The exception data carries its
                // id, account and status.
                if (invitation.Status != Invitation.Models.InvitationStatusEnum.Pending ||
                    invitation.AfterProcessLocation != Invitation.Models.InvitationAfterProcessLocationEnum.AppointmentPaymentRequest ||
                    invitation.PaymentRequestAppointmentId != appointmentId)
                {
                    throw new InvitationForClientAlreadyExistException($"Invitation for client '{client.Id}' already exist.")
                        .AddToData("InvitationId", invitation.Id)
                        .AddToData("AccountId", invitation.AccountId)
                        .AddToData("InvitationStatus", invitation.Status);
                }
                // The resend reuses the found invitation's id and ETag, so it targets exactly the
                // record just checked.
                await this.invitationCommandHandler.HandleAsync(new InvitationCommand<InvitationResendRequest>(new InvitationIdentifier { AccountId = accountId, Id = invitation.Id, ETag = invitation.ETag }, new InvitationResendRequest())).ConfigureAwait(false);
            }
            else
            {
                await this.invitationCommandHandler.HandleAsync(new InvitationCommand<InvitationCreateRequest>(new InvitationIdentifier { AccountId = accountId }, new InvitationCreateRequest
                {
                    AfterProcessLocation = Invitation.Models.InvitationAfterProcessLocationEnum.AppointmentPaymentRequest,
                    Client = new InvitationClientCreateRequest { Id = client.Id },
                    PaymentRequestAppointmentId = appointmentId,
                })).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Order of preference: the associate's non-empty email, then the business profile email,
        /// then the master contact email. The ?? falls back only on null, so an empty business
        /// profile email is returned as it is.
        /// </summary>
        private string GetReplyToEmail(AppointmentNotificationModel appointmentNotification)
        {
            if (!string.IsNullOrEmpty(appointmentNotification.AppointmentWithDetails.Associate?.Email))
                return appointmentNotification.AppointmentWithDetails.Associate.Email;
            return appointmentNotification.AppointmentWithDetails.Account.BusinessProfile?.Email ??
                   appointmentNotification.AppointmentWithDetails.Account.MasterClientInfo.ContactInfo.Email;
        }
    }
}

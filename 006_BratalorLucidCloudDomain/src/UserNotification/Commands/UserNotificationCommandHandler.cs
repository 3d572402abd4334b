/*
 * Handles the three write commands for user notifications. Creation fetches a template, by a given
 * version or by id alone. When push is requested, it renders the template as plain text and sends
 * it to the user's devices, removing any device the sender reports as failed. It then emails when
 * email is requested or push was tried and did not succeed. Finally it stores a new aggregate that
 * records the template version, the channels tried and their outcomes. Mark-read and archive load
 * the stored aggregate, apply the request and save it. Errors from the push attempt and from the
 * email send are caught and recorded as false, while template, user and repository errors
 * propagate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Queries;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Aggregate;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Commands
{
    public class UserNotificationCommandHandler : IUserNotificationCommandHandler
    {
        private readonly IUserNotificationIdGenerator userNotificationIdGenerator;
        private readonly IEmailer emailer;
        private readonly INotificationTemplateCommandHandler notificationTemplateCommandHandler;
        private readonly INotificationTemplateQueryHandler notificationTemplateQueryHandler;
        private readonly IUserReader userReader;
        private readonly IDeviceUserQueryHandler deviceUserQueryHandler;
        private readonly IDeviceUserCommandHandler deviceUserCommandHandler;
        private readonly IFirebaseCloudMessagingSender firebaseCloudMessagingSender;
        private readonly IUserNotificationRepository userNotificationRepository;

        public UserNotificationCommandHandler(IUserNotificationRepository userNotificationRepository,
            IUserNotificationIdGenerator userNotificationIdGenerator,
            IEmailer emailer,
            INotificationTemplateCommandHandler notificationTemplateCommandHandler,
            INotificationTemplateQueryHandler notificationTemplateQueryHandler,
            IUserReader userReader,
            IDeviceUserQueryHandler deviceUserQueryHandler,
            IDeviceUserCommandHandler deviceUserCommandHandler,
            IFirebaseCloudMessagingSender firebaseCloudMessagingSender)
        {
            this.userNotificationRepository = userNotificationRepository;
            this.userNotificationIdGenerator = userNotificationIdGenerator;
            this.emailer = emailer;
            this.notificationTemplateCommandHandler = notificationTemplateCommandHandler;
            this.notificationTemplateQueryHandler = notificationTemplateQueryHandler;
            this.userReader = userReader;
            this.deviceUserQueryHandler = deviceUserQueryHandler;
            this.deviceUserCommandHandler = deviceUserCommandHandler;
            this.firebaseCloudMessagingSender = firebaseCloudMessagingSender;
        }

        /// <summary>
        /// Push runs before email because a failed push turns on the email fallback. The id is
        /// generated only after both sends, so an exception thrown after a send, such as from the
        /// user lookup, can leave a push already delivered with no notification stored.
        /// </summary>
        public async Task<UserNotificationModel> HandleAsync(
            UserNotificationCommand<UserNotificationCreateRequest> command,
            CancellationToken cancellationToken = default)
        {
            // The user id has to be present before anything is looked up or sent.
            RequiredStringValidator.Validate(command.Identifier.UserId, nameof(command.Identifier.UserId));

            // Example: a request with Language null or "" is treated as "en" for both rendering
            // and the stored aggregate.
            if (string.IsNullOrEmpty(command.Request.Language))
            {
                command.Request.Language = "en";
            }

            // An empty override is not validated, because it means the user's stored address will
            // be used.
            if (!string.IsNullOrEmpty(command.Request.EmailOverride))
            {
                EmailValidator.Validate(command.Request.EmailOverride, nameof(command.Request.EmailOverride));
            }
            
            NotificationTemplateModel notificationTemplate;
            // With a version, that exact template version is loaded. Without one, the template is
            // loaded by id, and its AggregateInfo.Version is what gets pinned for the renders and
            // the stored reference below.
            if (command.Request.NotificationTemplateVersion.HasValue)
            {
                notificationTemplate = await notificationTemplateQueryHandler.HandleAsync(new NotificationTemplateGetByIdAndVersionQuery
                {
                    Id = command.Request.NotificationTemplateId,
                    Version = command.Request.NotificationTemplateVersion.Value,
                    UseCache = true
                }, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                notificationTemplate = await notificationTemplateQueryHandler.HandleAsync(new NotificationTemplateGetByIdQuery
                {
                    Id = command.Request.NotificationTemplateId,
                    UseCache = true
                }, cancellationToken).ConfigureAwait(false);
            }

            // Stays null when push is not requested, which the email condition below relies on.
            bool? sendPushSuccessful = null;
            if (command.Request.SendPush)
            {
                // Renders the template as plain text for the push message. Missing placeholders
                // are cleared, and the version matches the fetched template so the push, the email
                // and the stored reference all agree.
                var populatedForEmail = await notificationTemplateCommandHandler.HandleAsync(new NotificationTemplateCommand<NotificationTemplateCreatePopulatedRequest>(new NotificationTemplateIdentifier
                {
                    Id = notificationTemplate.Id
                }, new NotificationTemplateCreatePopulatedRequest()
                {
                    Version = notificationTemplate.AggregateInfo.Version,
                    PlaceholderDictionary = command.Request.PlaceholderDictionary,
                    ClearMissingPlaceHolders = true,
                    Language = command.Request.Language,
                    Target = NotificationTargetEnum.PlainText,
                    UseCache = true
                }), cancellationToken).ConfigureAwait(false);

                // Set to false before the attempt, so any of these outcomes leaves it false: an
                // exception, which the empty catch below swallows; a user with no devices; or a
                // send with no successful ids.
                sendPushSuccessful = false;
                try
                {
                    var deviceUser = await deviceUserQueryHandler.HandleAsync(new DeviceUserGetByIdQuery
                    {
                        Id = command.Identifier.UserId
                    }).ConfigureAwait(false);

                    // A null Devices list gives null ids, so nothing is sent and the push outcome
                    // stays false.
                    var deviceIds = deviceUser.Devices?.Select(d => d.Id).ToList();
                    if (deviceIds != null && deviceIds.Any())
                    {
                        var fcmResult = await firebaseCloudMessagingSender.SendAllAsync(deviceIds, populatedForEmail.Subject,
                            populatedForEmail.Body).ConfigureAwait(false);

                        // Each failed device id is removed from the user with its own command.
                        // Example: 3 devices with 1 failure gives one removal, and push still
                        // counts as successful because 2 succeeded.
                        if (fcmResult.FailureIds != null && fcmResult.FailureIds.Any())
                        {
                            foreach (var deviceFailureId in fcmResult.FailureIds)
                            {
                                await deviceUserCommandHandler.HandleAsync(new DeviceUserCommand<DeviceUserRemoveDeviceRequest>(new DeviceUserIdentifier
                                {
                                    Id = command.Identifier.UserId
                                }, new DeviceUserRemoveDeviceRequest
                                {
                                    DeviceId = deviceFailureId
                                }), cancellationToken).ConfigureAwait(false);
                            }
                        }

                        // One successful device is enough to mark the push as successful.
                        if (fcmResult.SuccessIds != null && fcmResult.SuccessIds.Any())
                        {
                            sendPushSuccessful = true;
                        }
                    }
                }
                catch
                {
                }
            }

            // Stays null when no email is attempted.
            bool? sendEmailSuccessful = null;
            
            string email = null;
            // Examples: push requested but failed with SendEmail false still sends an email as
            // fallback. Push not requested leaves the push outcome null, so only SendEmail
            // decides. Push succeeded with SendEmail false sends no email.
            if (sendPushSuccessful == false || command.Request.SendEmail)
            {
                // The override takes priority over the address stored for the user. Only without
                // it is the user read.
                if (!string.IsNullOrEmpty(command.Request.EmailOverride))
                {
                    email = command.Request.EmailOverride;
                }
                else
                {
                    var user = await userReader.HandleAsync(new UserGetByIdQuery
                    {
                        Id = command.Identifier.UserId
                    }, cancellationToken).ConfigureAwait(false);

                    email = user.Email;
                }

                // A second render of the same template version, this time in the Email target
                // format.
                var populatedForEmail = await notificationTemplateCommandHandler.HandleAsync(new NotificationTemplateCommand<NotificationTemplateCreatePopulatedRequest>(new NotificationTemplateIdentifier
                {
                    Id = notificationTemplate.Id
                }, new NotificationTemplateCreatePopulatedRequest()
                {
                    Version = notificationTemplate.AggregateInfo.Version,
                    PlaceholderDictionary = command.Request.PlaceholderDictionary,
                    ClearMissingPlaceHolders = true,
                    Language = command.Request.Language,
                    Target = NotificationTargetEnum.Email,
                    UseCache = true
                }), cancellationToken).ConfigureAwait(false);

                // Starts as true. Only an exception from the emailer turns it to false.
                sendEmailSuccessful = true;
                
                try
                {
                    await emailer.SendAsync(new EmailSendRequestModel
                    {
                        To = new List<EmailWithNameModel>
                        {
                            new EmailWithNameModel
                            {
                                Email = email,
                                Name = command.Request.ToName
                            }
                        },
                        Subject = populatedForEmail.Subject,
                        Body = populatedForEmail.Body,
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch
                {
                    sendEmailSuccessful = false;
                }
            }

            // The new id comes from the generator scoped to this user and is written into the
            // command's identifier, which the aggregate constructor then copies.
            command.Identifier.Id = await userNotificationIdGenerator.GetNextIdAsync(command.Identifier.UserId, cancellationToken).ConfigureAwait(false);
            // Stores the fetched template's id and exact version. The query handler later
            // re-renders from that stored version, language and placeholders.
            var aggregateCommand = new UserNotificationCreateForAggregateRequest
            {
                NotificationTemplate = new NotificationTemplateReferenceModel
                {
                    Id = notificationTemplate.Id,
                    Version = notificationTemplate.AggregateInfo.Version
                },
                Email = email,
                SendEmail = command.Request.SendEmail,
                SendPush = command.Request.SendPush,
                SendEmailSuccessful = sendEmailSuccessful,
                SendPushSuccessful = sendPushSuccessful,
                PlaceholderDictionary = command.Request.PlaceholderDictionary,
                Language = command.Request.Language
            };

            var aggregate = new UserNotificationAggregate(command.Identifier, aggregateCommand);
            return await userNotificationRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads the stored notification, sets Read and saves it with the command's
        /// CreatedByUserId. The result is the same whether or not the notification was already
        /// read.
        /// </summary>
        public async Task<UserNotificationModel> HandleAsync(
            UserNotificationCommand<UserNotificationMarkReadRequest> command,
            CancellationToken cancellationToken = default)
        {
            // A null request is rejected before any repository call.
            if (command.Request == null)
            {
                throw new global::System.ArgumentNullException(nameof(command.Request));
            }
            
            // Any ETag the caller supplied is dropped before the identifier is passed to
            // LoadAsync.
            command.Identifier.ETag = null;

            var aggregateWithMetadata = await userNotificationRepository.LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await userNotificationRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same load, apply and update sequence as mark-read, but sets Archived.
        /// </summary>
        public async Task<UserNotificationModel> HandleAsync(
            UserNotificationCommand<UserNotificationArchiveRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new global::System.ArgumentNullException(nameof(command.Request));
            }

            // As with mark-read, the caller's ETag is dropped before loading.
            command.Identifier.ETag = null;

            var aggregateWithMetadata = await userNotificationRepository.LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await userNotificationRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }
    }
}

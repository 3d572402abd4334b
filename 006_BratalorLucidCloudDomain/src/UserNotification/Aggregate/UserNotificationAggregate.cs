/*
 * Holds the state of one notification sent to a user: the template id and version, placeholder
 * values, language, which delivery channels were asked for and how each turned out, the email
 * used, and Read and Archived flags. The public constructor builds it from an identifier plus a
 * create request that is already resolved. After that, only the two Apply overloads change it, and
 * each sets one flag to true. The setters for Language, UserId and Id run RequiredStringValidator.
 * The NotificationTemplate setter rejects null.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Aggregate.Entities;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Aggregate
{
    public class UserNotificationAggregate : IAggregate
    {
        public UserNotificationAggregate(UserNotificationIdentifier identifier, UserNotificationCreateForAggregateRequest request)
        {
            UserId = identifier.UserId;
            Id = identifier.Id;
            // If the request has no template, null reaches the NotificationTemplate setter, which
            // throws ArgumentNullException, so the aggregate cannot be built without a template.
            NotificationTemplate = request.NotificationTemplate == null
                ? null
                : new NotificationTemplateReferenceEntity(request.NotificationTemplate);
            // The request's dictionary instance is kept as is, not copied, so later changes to
            // that dictionary show up here.
            PlaceholderDictionary = request.PlaceholderDictionary;
            Language = request.Language;
            // A new notification starts unread and unarchived whatever the request holds.
            Read = false;
            Archived = false;
            SendEmail = request.SendEmail;
            SendPush = request.SendPush;
            SendPushSuccessful = request.SendPushSuccessful;
            SendEmailSuccessful = request.SendEmailSuccessful;
            Email = request.Email;
        }

        /// <summary>
        /// Sets nothing, so the properties keep their defaults and none of the setter validators
        /// run until the properties are assigned.
        /// </summary>
        private UserNotificationAggregate()
        {
        }

        public bool Archived { get; private set; }
        public string Email { get; private set; }
        public bool SendEmail { get; private set; }
        public bool? SendEmailSuccessful { get; private set; }

        private string language;
        public string Language
        {
            get
            {
                return language;
            }
            set
            {
                // Rejects a value that RequiredStringValidator deems missing, before the field is
                // written.
                RequiredStringValidator.Validate(value, nameof(Language));
                language = value;
            }
        }

        private NotificationTemplateReferenceEntity notificationTemplate;

        public NotificationTemplateReferenceEntity NotificationTemplate
        {
            get
            {
                return notificationTemplate;
            }
            set
            {
                // Null is refused here, so code that assigns the template, the constructor
                // included, gets an exception instead of a null reference.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(NotificationTemplate));
                }

                notificationTemplate = value;
            }
        }

        public Dictionary<string, string> PlaceholderDictionary { get; private set; }
        public bool SendPush { get; private set; }
        public bool? SendPushSuccessful { get; private set; }
        public bool Read { get; private set; }

        private string userId;
        [Identifier("Users")]
        public string UserId
        {
            get
            {
                return userId;
            }
            set
            {
                RequiredStringValidator.Validate(value, nameof(UserId));
                userId = value;
            }
        }

        private string id;

        [Identifier("UserNotifications")]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        /// The request's contents are not read, and a second call leaves Read true, so marking an
        /// already read notification changes nothing.
        /// </summary>
        public void Apply(UserNotificationMarkReadRequest request)
        {
            Read = true;
        }

        /// <summary>
        /// Like marking read, archiving only raises a flag, and repeating it has no further effect.
        /// </summary>
        public void Apply(UserNotificationArchiveRequest request)
        {
            Archived = true;
        }
    }
}

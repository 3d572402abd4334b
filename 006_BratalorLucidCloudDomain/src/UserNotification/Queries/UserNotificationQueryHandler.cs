/*
 * Serves reads of user notifications. Plain queries pass straight to the reader. The detailed
 * queries first fetch the notification or list through the reader. They then render each
 * notification's stored template version with its stored language and placeholders in the
 * requested target format, clearing missing placeholders. Each model is returned alongside its
 * rendered output.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Queries
{
    public class UserNotificationQueryHandler : IUserNotificationQueryHandler
    {
        private readonly INotificationTemplateCommandHandler notificationTemplateCommandHandler;
        private readonly IUserNotificationReader userNotificationReader;

        public UserNotificationQueryHandler(IUserNotificationReader userNotificationReader,
            INotificationTemplateCommandHandler notificationTemplateCommandHandler)
        {
            this.notificationTemplateCommandHandler = notificationTemplateCommandHandler;
            this.userNotificationReader = userNotificationReader;
        }

        public async Task<UserNotificationModel> HandleAsync(UserNotificationGetByIdQuery query,
            CancellationToken cancellationToken = default)
        {
            return await userNotificationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<UserNotificationModel>> HandleAsync(UserNotificationGetAllQuery query,
            CancellationToken cancellationToken = default)
        {
            return await userNotificationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<UserNotificationWithDetailsModel> HandleAsync(
            UserNotificationGetByIdWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            // The detailed query is narrowed to a plain lookup by user and id before rendering.
            var userNotification = await userNotificationReader.HandleAsync(new UserNotificationGetByIdQuery
            {
                UserId = query.UserId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            return await GetUserNotificationWithDetailsAsync(userNotification, query.Target).ConfigureAwait(false);
        }

        public async Task<PagedResult<UserNotificationWithDetailsModel>> HandleAsync(
            UserNotificationGetAllWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            // Runs the list query through this class's own overload, then renders the items one at
            // a time in order. Example: a page of 5 items makes 5 render calls, one after another.
            var baseResult = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            var mappedResult = new List<UserNotificationWithDetailsModel>();
            foreach (var item in baseResult.Items)
            {
                var mappedItem = await GetUserNotificationWithDetailsAsync(item, query.Target, cancellationToken).ConfigureAwait(false);
                mappedResult.Add(mappedItem);
            }

            // The continuation token and count are copied unchanged, so paging works the same as
            // for the plain list.
            return new PagedResult<UserNotificationWithDetailsModel>
            {
                Items = mappedResult,
                ContinuationToken = baseResult.ContinuationToken,
                Count = baseResult.Count
            };
        }

        /// <summary>
        /// Renders from the version and language stored on the notification, not from the
        /// template's current state, so the output matches what was sent at creation.
        /// </summary>
        private async Task<UserNotificationWithDetailsModel> GetUserNotificationWithDetailsAsync(
            UserNotificationModel userNotification,
            NotificationTargetEnum target,
            CancellationToken cancellationToken = default)
        {
            // Missing placeholders are cleared here too, as on the create path, so absent keys do
            // not leave raw placeholders in the output.
            var notificationPopulated = await notificationTemplateCommandHandler.HandleAsync(
                    new NotificationTemplateCommand<NotificationTemplateCreatePopulatedRequest>(
                        new NotificationTemplateIdentifier(userNotification.NotificationTemplate.Id),
                        new NotificationTemplateCreatePopulatedRequest
                        {
                            Language = userNotification.Language,
                            Version = userNotification.NotificationTemplate.Version,
                            PlaceholderDictionary = userNotification.PlaceholderDictionary,
                            Target = target,
                            ClearMissingPlaceHolders = true,
                            UseCache = true
                        }), cancellationToken)
                .ConfigureAwait(false);
            
            return new UserNotificationWithDetailsModel
            {
                UserNotification = userNotification,
                PopulatedNotificationTemplate = notificationPopulated
            };
        }
    }
}

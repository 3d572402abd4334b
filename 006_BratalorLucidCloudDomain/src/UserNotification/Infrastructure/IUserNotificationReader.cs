/*
 * Declares the infrastructure reads for user notifications: one by id and one paged listing. Both
 * take query types from the Queries namespace, which the domain query handler also uses.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Queries;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Infrastructure;

public interface IUserNotificationReader
{
	Task<UserNotificationModel> HandleAsync(UserNotificationGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<UserNotificationModel>> HandleAsync(UserNotificationGetAllQuery query, CancellationToken cancellationToken = default);
}

/*
 * Declares the domain reads for user notifications, either by id or as a paged listing. Each comes
 * in a plain form and a form that returns the details model.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Queries;

public interface IUserNotificationQueryHandler
{
	Task<UserNotificationModel> HandleAsync(UserNotificationGetByIdQuery query,
		CancellationToken cancellationToken = default);

	/// <summary>
	/// The with-details reads use their own query types rather than an option on the plain queries.
	/// </summary>
	Task<UserNotificationWithDetailsModel> HandleAsync(UserNotificationGetByIdWithDetailsQuery query,
		CancellationToken cancellationToken = default);

	Task<PagedResult<UserNotificationModel>> HandleAsync(UserNotificationGetAllQuery query,
		CancellationToken cancellationToken = default);
	
	Task<PagedResult<UserNotificationWithDetailsModel>> HandleAsync(UserNotificationGetAllWithDetailsQuery query,
		CancellationToken cancellationToken = default);
}

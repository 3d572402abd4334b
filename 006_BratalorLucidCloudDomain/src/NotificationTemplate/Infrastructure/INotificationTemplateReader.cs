/*
 * Infrastructure reader for notification templates, with overloads for lookup by id, lookup by id
 * plus version, and a paged listing.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Infrastructure;

/// <summary>
/// Define una interface para el lector de NotificationTemplate.
/// </summary>
public interface INotificationTemplateReader
{
	Task<NotificationTemplateModel> HandleAsync(NotificationTemplateGetByIdQuery query, CancellationToken cancellationToken = default);
	/// <summary>
	/// Kept separate from the plain id lookup because this query type also carries a version.
	/// </summary>
	Task<NotificationTemplateModel> HandleAsync(NotificationTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<NotificationTemplateModel>> HandleAsync(NotificationTemplateGetAllQuery query, CancellationToken cancellationToken = default);
}

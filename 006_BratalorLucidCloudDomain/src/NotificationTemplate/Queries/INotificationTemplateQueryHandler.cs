/*
 * Read side for notification templates, accepting the same three query types as
 * INotificationTemplateReader: id with version, id alone, and get-all, which returns a
 * PagedResult.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries;

/// <summary>
/// Define una interface para el manejador de consultas de NotificationTemplate.
/// </summary>
public interface INotificationTemplateQueryHandler
{
	Task<NotificationTemplateModel> HandleAsync(NotificationTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);
	Task<NotificationTemplateModel> HandleAsync(NotificationTemplateGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<NotificationTemplateModel>> HandleAsync(NotificationTemplateGetAllQuery query, CancellationToken cancellationToken = default);
}
